/*
 * Abstract base for decomposition relationships. It loads a relating object as an EdmUnknown row
 * id, typed as IfcObjectDefinition only in its getter. The aggregate of related objects is fetched
 * through ObjectStore.Get at load time.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public abstract class IfcRelDecomposes : IfcRelationship
    {
        private EdmUnknown refRelatingObject;
        public IfcObjectDefinition RelatingObject
        {
            get
            {
                if (refRelatingObject == null) return null;
                return ObjectStore.Get<IfcObjectDefinition>(refRelatingObject);
            }
        }
        private EdmAggregate<IfcObjectDefinition> aggRelatedObjects;
        public EdmAggregate<IfcObjectDefinition> RelatedObjects
        {
            get
            {
                if (aggRelatedObjects == null) return null;
                return ObjectStore.Get<EdmAggregate<IfcObjectDefinition>>(aggRelatedObjects);
            }
        }

        /// <summary>
        /// The base columns are read first, then the relating id and the related aggregate id.
        /// Either may be DBNull, which leaves its property null.
        /// </summary>
        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            var _RelatingObject = row.Field<int?>("RelatingObject");
            if (_RelatingObject.HasValue) refRelatingObject = new EdmUnknown(_RelatingObject.Value);
            var _RelatedObjects = row.Field<int?>("RelatedObjects");
            if (_RelatedObjects.HasValue) aggRelatedObjects = ObjectStore.Get<EdmAggregate<IfcObjectDefinition>>(_RelatedObjects.Value, false);
        }
    }
}
