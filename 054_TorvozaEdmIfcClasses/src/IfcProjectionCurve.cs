/*
 * Adds no columns of its own and leaves all loading to the base class.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcProjectionCurve : IfcAnnotationCurveOccurrence
	{
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
		}
	}
}
