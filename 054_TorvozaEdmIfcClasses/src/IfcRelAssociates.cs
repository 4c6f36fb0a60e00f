/*
 * Base for association relationships. It loads the row id of an aggregate of IfcRoot items and
 * exposes it through RelatedObjects. That property is null when the column was DBNull and
 * otherwise goes through ObjectStore.Get on each read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelAssociates : IfcRelationship
    {
        private EdmAggregate<IfcRoot> aggRelatedObjects;
        public EdmAggregate<IfcRoot> RelatedObjects
        {
            get
            {
                if (aggRelatedObjects == null) return null;
                return ObjectStore.Get<EdmAggregate<IfcRoot>>(aggRelatedObjects);
            }
        }

        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            var _RelatedObjects = row.Field<int?>("RelatedObjects");
            if (_RelatedObjects.HasValue) aggRelatedObjects = ObjectStore.Get<EdmAggregate<IfcRoot>>(_RelatedObjects.Value, false);
        }
    }
}
