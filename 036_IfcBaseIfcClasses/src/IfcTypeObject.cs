/*
 * Gives a type object its ApplicableOccurrence label from the Attributes store plus two aggregates
 * resolved through ObjectStore: the settable HasPropertySets and the read-only ObjectTypeOf.
 * LoadValues restores both aggregates from their DataRow columns after the base class has loaded.
 */
using System.Data;
using Ifc.Base;
using Ifc.Base.IfcSchema;
using Ifc.Base.ObjectStoreSql;

namespace Ifc.Base.IfcClasses {
    public class IfcTypeObject : IfcObjectDefinition {
        private Aggregate<IfcPropertySetDefinition> aggHasPropertySets;
        /// <summary>
        /// Backs the read-only ObjectTypeOf; with no setter, it changes only when LoadValues finds
        /// a value in the ObjectTypeOf column.
        /// </summary>
        private Aggregate<IfcRelDefinesByType> invAggObjectTypeOf;
        public IfcLabel ApplicableOccurrence {
            get {
                return (IfcLabel)(string)Attributes["ApplicableOccurrence"];
            }
            set {
                this.SetAttribute<string>("ApplicableOccurrence", (string)value);
            }
        }
        public Aggregate<IfcPropertySetDefinition> HasPropertySets {
            get {
                if (aggHasPropertySets == null) {
                    return null;
                } else return ObjectStore.Get<Aggregate<IfcPropertySetDefinition>>(aggHasPropertySets);
            }
            set {
                ObjectStore.SetAggregateAttribute<IfcPropertySetDefinition>(this, "HasPropertySets", value);
                aggHasPropertySets = value;
            }
        }
        public Aggregate<IfcRelDefinesByType> ObjectTypeOf {
            get {
                if (invAggObjectTypeOf == null) {
                    return null;
                } else return ObjectStore.Get<Aggregate<IfcRelDefinesByType>>(invAggObjectTypeOf);
            }
        }
        protected override void LoadValues(DataRow row) {
            base.LoadValues(row);
            // A null column leaves the field as it was, so the getter keeps returning null for
            // rows without property sets.
            long? t = row.Field<long?>("HasPropertySets");
            if (t.HasValue) {
                aggHasPropertySets = ObjectStore.Get<Aggregate<IfcPropertySetDefinition>>((int)t.Value);
            }
            long? ae = row.Field<long?>("ObjectTypeOf");
            if (ae.HasValue) {
                invAggObjectTypeOf = ObjectStore.Get<Aggregate<IfcRelDefinesByType>>((int)ae.Value);
            }
        }
    }
}
