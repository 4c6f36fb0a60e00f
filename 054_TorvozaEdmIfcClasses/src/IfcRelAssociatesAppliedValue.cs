/*
 * Adds the relating applied value to an association, held only as an EdmUnknown row id. Its
 * IfcAppliedValue type is applied when the getter calls ObjectStore.Get, and a DBNull column
 * yields null.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelAssociatesAppliedValue : IfcRelAssociates
    {
        private EdmUnknown refRelatingAppliedValue;
        public IfcAppliedValue RelatingAppliedValue
        {
            get
            {
                if (refRelatingAppliedValue == null) return null;
                return ObjectStore.Get<IfcAppliedValue>(refRelatingAppliedValue);
            }
        }

        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            var _RelatingAppliedValue = row.Field<int?>("RelatingAppliedValue");
            if (_RelatingAppliedValue.HasValue) refRelatingAppliedValue = new EdmUnknown(_RelatingAppliedValue.Value);
        }
    }
}
