/*
 * Process that adds an identifier, a status and a work method as text, plus a nullable milestone
 * flag and a nullable integer Priority. All are read after the process columns load. IfcMove and
 * IfcOrderAction extend it and call this load first.
 */
using System.Data;
using Torvoza.Edm.Exceptions;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcTask : IfcProcess
	{
		public IfcIdentifier TaskId { get; private set; }
		public IfcLabel Status { get; private set; }
		public IfcLabel WorkMethod { get; private set; }
		public bool? IsMilestone { get; private set; }
		public int? Priority { get; private set; }
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			this.TaskId = (IfcIdentifier)row.Field<string>("TaskId");
			this.Status = (IfcLabel)row.Field<string>("Status");
			this.WorkMethod = (IfcLabel)row.Field<string>("WorkMethod");
			this.IsMilestone = row.Field<bool?>("IsMilestone");
			this.Priority = row.Field<int?>("Priority");
		}
	}
}
