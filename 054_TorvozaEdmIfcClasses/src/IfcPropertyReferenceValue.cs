/*
 * Adds a UsageName label, read from its text column after the base class loads the inherited ones.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcPropertyReferenceValue : IfcSimpleProperty
	{
		public IfcLabel UsageName
		{
			get;
			private set;
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.UsageName = (IfcLabel)row.Field<string>("UsageName");
		}
	}
}
