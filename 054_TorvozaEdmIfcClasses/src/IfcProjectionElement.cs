/*
 * Declares no extra columns; the base class does all the loading.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcProjectionElement : IfcFeatureElementAddition
	{
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
		}
	}
}
