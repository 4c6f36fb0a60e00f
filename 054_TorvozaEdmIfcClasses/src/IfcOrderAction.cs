/*
 * Task that adds one ActionID identifier, read as text after the task and process columns load.
 */
using System.Data;
using Torvoza.Edm.Exceptions;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcOrderAction : IfcTask
	{
		public IfcIdentifier ActionID { get; private set; }
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			this.ActionID = (IfcIdentifier)row.Field<string>("ActionID");
		}
	}
}
