/*
 * Extends control assignment with an optional schedule time control. Its row id is looked up
 * through ObjectStore.Get while loading, and the getter passes that stored object to
 * ObjectStore.Get again on each read. The getter returns null when the column was DBNull.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelAssignsTasks : IfcRelAssignsToControl
    {
        private IfcScheduleTimeControl refTimeForTask;
        public IfcScheduleTimeControl TimeForTask
        {
            get
            {
                if (refTimeForTask == null) return null;
                return ObjectStore.Get<IfcScheduleTimeControl>(refTimeForTask);
            }
        }

        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            var _TimeForTask = row.Field<int?>("TimeForTask");
            if (_TimeForTask.HasValue) refTimeForTask = ObjectStore.Get<IfcScheduleTimeControl>(_TimeForTask.Value, false);
        }
    }
}
