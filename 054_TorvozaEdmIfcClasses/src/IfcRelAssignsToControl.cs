/*
 * Stores the relating control of an assignment as an EdmUnknown holding only the row id.
 * RelatingControl asks ObjectStore for an IfcControl from it on each read and returns null when
 * the column was DBNull.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelAssignsToControl : IfcRelAssigns
    {
        private EdmUnknown refRelatingControl;
        public IfcControl RelatingControl
        {
            get
            {
                if (refRelatingControl == null) return null;
                return ObjectStore.Get<IfcControl>(refRelatingControl);
            }
        }

        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            var _RelatingControl = row.Field<int?>("RelatingControl");
            if (_RelatingControl.HasValue) refRelatingControl = new EdmUnknown(_RelatingControl.Value);
        }
    }
}
