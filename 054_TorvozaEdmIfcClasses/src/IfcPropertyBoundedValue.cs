/*
 * Reads nothing beyond the columns that IfcSimpleProperty loads.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcPropertyBoundedValue : IfcSimpleProperty
	{
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
		}
	}
}
