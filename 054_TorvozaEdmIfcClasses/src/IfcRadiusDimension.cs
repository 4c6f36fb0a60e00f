/*
 * Defines no columns of its own; the base callout class loads everything.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcRadiusDimension : IfcDimensionCurveDirectedCallout
	{
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
		}
	}
}
