/*
 * Abstract property set definition that runs the IfcPropertyDefinition load first. It then reads
 * two optional aggregates by id: one of defining-by-properties relationships and one of type
 * objects.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public abstract class IfcPropertySetDefinition : IfcPropertyDefinition
    {
        private EdmAggregate<IfcRelDefinesByProperties> invAggPropertyDefinitionOf;
        private EdmAggregate<IfcTypeObject> invAggDefinesType;

        /// <summary>
        /// Both getters return null for a missing id and otherwise pass the stored aggregate
        /// through ObjectStore.Get on every read.
        /// </summary>
        public EdmAggregate<IfcRelDefinesByProperties> PropertyDefinitionOf { get { return invAggPropertyDefinitionOf == null ? null : ObjectStore.Get<EdmAggregate<IfcRelDefinesByProperties>>(invAggPropertyDefinitionOf); } }
        public EdmAggregate<IfcTypeObject> DefinesType { get { return invAggDefinesType == null ? null : ObjectStore.Get<EdmAggregate<IfcTypeObject>>(invAggDefinesType); } }


        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            var aggPropertyDefinitionOf_Id = row.Field<int?>("PropertyDefinitionOf");

            if (aggPropertyDefinitionOf_Id.HasValue)
                invAggPropertyDefinitionOf = ObjectStore.Get<EdmAggregate<IfcRelDefinesByProperties>>(aggPropertyDefinitionOf_Id.Value, false);
            // The two lookups are independent, so either column may be DBNull without affecting
            // the other.
            var aggDefinesType_Id = row.Field<int?>("DefinesType");

            if (aggDefinesType_Id.HasValue)
                invAggDefinesType = ObjectStore.Get<EdmAggregate<IfcTypeObject>>(aggDefinesType_Id.Value, false);
        }

    }
}
