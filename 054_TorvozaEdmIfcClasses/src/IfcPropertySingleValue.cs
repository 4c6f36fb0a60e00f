/*
 * Has no columns of its own; IfcSimpleProperty does the loading.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcPropertySingleValue : IfcSimpleProperty
	{
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
		}
	}
}
