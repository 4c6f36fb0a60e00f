/*
 * Adds no columns; loading is left entirely to IfcBuildingElement.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcRampFlight : IfcBuildingElement
	{
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
		}
	}
}
