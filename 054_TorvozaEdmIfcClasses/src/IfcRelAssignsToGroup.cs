/*
 * Keeps the relating group as an EdmUnknown row id taken from the row. The IfcGroup type is
 * applied only when RelatingGroup calls ObjectStore.Get, and a DBNull column makes the property
 * null.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelAssignsToGroup : IfcRelAssigns
    {
        private EdmUnknown refRelatingGroup;
        public IfcGroup RelatingGroup
        {
            get
            {
                if (refRelatingGroup == null) return null;
                return ObjectStore.Get<IfcGroup>(refRelatingGroup);
            }
        }

        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            var _RelatingGroup = row.Field<int?>("RelatingGroup");
            if (_RelatingGroup.HasValue) refRelatingGroup = new EdmUnknown(_RelatingGroup.Value);
        }
    }
}
