/*
 * Abstract base for assignment relationships. It loads an object-type enum from its text name and
 * the row id of a related-objects aggregate, and subclasses add their relating side on top.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public abstract class IfcRelAssigns : IfcRelationship
    {
        public IfcObjectTypeEnum RelatedObjectsType { get; private set; }
        private EdmAggregate<IfcObjectDefinition> aggRelatedObjects;
        public EdmAggregate<IfcObjectDefinition> RelatedObjects
        {
            get
            {
                // Returns null when the row had no RelatedObjects id. Otherwise the stored
                // aggregate is passed to ObjectStore.Get on every read.
                if (aggRelatedObjects == null) return null;
                return ObjectStore.Get<EdmAggregate<IfcObjectDefinition>>(aggRelatedObjects);
            }
        }

        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            var _RelatedObjectsType = row.Field<string>("RelatedObjectsType");
            if (!string.IsNullOrEmpty(_RelatedObjectsType)) RelatedObjectsType = (IfcObjectTypeEnum)Enum.Parse(typeof(IfcObjectTypeEnum), _RelatedObjectsType);
            var _RelatedObjects = row.Field<int?>("RelatedObjects");
            if (_RelatedObjects.HasValue) aggRelatedObjects = ObjectStore.Get<EdmAggregate<IfcObjectDefinition>>(_RelatedObjects.Value, false);
        }
    }
}
