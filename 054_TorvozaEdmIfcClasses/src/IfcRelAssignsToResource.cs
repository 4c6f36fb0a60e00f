/*
 * Stores the relating resource as an EdmUnknown row id. RelatingResource resolves it to an
 * IfcResource through ObjectStore.Get on each read and returns null when the column was DBNull.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelAssignsToResource : IfcRelAssigns
    {
        private EdmUnknown refRelatingResource;
        public IfcResource RelatingResource
        {
            get
            {
                if (refRelatingResource == null) return null;
                return ObjectStore.Get<IfcResource>(refRelatingResource);
            }
        }

        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            var _RelatingResource = row.Field<int?>("RelatingResource");
            if (_RelatingResource.HasValue) refRelatingResource = new EdmUnknown(_RelatingResource.Value);
        }
    }
}
