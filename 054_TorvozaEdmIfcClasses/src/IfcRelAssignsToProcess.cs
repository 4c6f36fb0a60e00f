/*
 * Adds a process and an optional quantity to an assignment relationship. The relating process is
 * held as an EdmUnknown row id and becomes an IfcProcess only when read. The quantity is fetched
 * as an IfcMeasureWithUnit through ObjectStore.Get already at load time.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelAssignsToProcess : IfcRelAssigns
    {
        private EdmUnknown refRelatingProcess;
        public IfcProcess RelatingProcess
        {
            get
            {
                if (refRelatingProcess == null) return null;
                return ObjectStore.Get<IfcProcess>(refRelatingProcess);
            }
        }
        private IfcMeasureWithUnit refQuantityInProcess;
        public IfcMeasureWithUnit QuantityInProcess
        {
            get
            {
                // Null here means the QuantityInProcess column was DBNull. The stored object is
                // handed back to ObjectStore.Get on every read.
                if (refQuantityInProcess == null) return null;
                return ObjectStore.Get<IfcMeasureWithUnit>(refQuantityInProcess);
            }
        }

        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            var _RelatingProcess = row.Field<int?>("RelatingProcess");
            if (_RelatingProcess.HasValue) refRelatingProcess = new EdmUnknown(_RelatingProcess.Value);
            var _QuantityInProcess = row.Field<int?>("QuantityInProcess");
            if (_QuantityInProcess.HasValue) refQuantityInProcess = ObjectStore.Get<IfcMeasureWithUnit>(_QuantityInProcess.Value, false);
        }
    }
}
