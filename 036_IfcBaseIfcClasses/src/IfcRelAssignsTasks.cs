/*
 * Adds the TimeForTask link to control assignments. After the base class loads, LoadValues fetches
 * the linked object by its id through ObjectStore.Get, and the property returns null until a value
 * has been loaded or set.
 */
using System.Data;
 
namespace Ifc.Base.IfcClasses
{
	public class IfcRelAssignsTasks : IfcRelAssignsToControl
	{
		private IfcScheduleTimeControl refTimeForTask;

		public IfcScheduleTimeControl TimeForTask
		{
			get { if (refTimeForTask == null) { return null; } else return ObjectStore.Get<IfcScheduleTimeControl>(refTimeForTask); }
			set { ObjectStore.SetInstanceAttribute<IfcScheduleTimeControl>(this, "TimeForTask", value); refTimeForTask = value; }
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var TimeForTaskID = row.Field<long?>("TimeForTask");
			if (TimeForTaskID.HasValue)
			{
				refTimeForTask = ObjectStore.Get<IfcScheduleTimeControl>((int)TimeForTaskID, false);
			}
		}
	}
}
