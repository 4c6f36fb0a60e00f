/*
 * Abstract base for the simple property types; it leaves loading to IfcProperty.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public abstract class IfcSimpleProperty : IfcProperty
	{
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
		}
	}
}
