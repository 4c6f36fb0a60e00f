/*
 * Extends the type object with a Tag label held in the Attributes store and a RepresentationMaps
 * aggregate resolved through ObjectStore and restored by LoadValues.
 */
using System.Data;
using Ifc.Base;
using Ifc.Base.IfcSchema;
using Ifc.Base.ObjectStoreSql;

namespace Ifc.Base.IfcClasses {
    public class IfcTypeProduct : IfcTypeObject {
        private Aggregate<IfcRepresentationMap> aggRepresentationMaps;
        public IfcLabel Tag {
            get {
                return (IfcLabel)(string)Attributes["Tag"];
            }
            set {
                this.SetAttribute<string>("Tag", (string)value);
            }
        }
        public Aggregate<IfcRepresentationMap> RepresentationMaps {
            get {
                if (aggRepresentationMaps == null) {
                    return null;
                } else return ObjectStore.Get<Aggregate<IfcRepresentationMap>>(aggRepresentationMaps);
            }
            set {
                // The store is updated before the local field, so if SetAggregateAttribute throws,
                // the getter still resolves the previous aggregate.
                ObjectStore.SetAggregateAttribute<IfcRepresentationMap>(this, "RepresentationMaps", value);
                aggRepresentationMaps = value;
            }
        }
        protected override void LoadValues(DataRow row) {
            // Base columns load first, so inherited fields are set before this class reads
            // RepresentationMaps.
            base.LoadValues(row);
            long? t = row.Field<long?>("RepresentationMaps");
            if (t.HasValue) {
                aggRepresentationMaps = ObjectStore.Get<Aggregate<IfcRepresentationMap>>((int)t.Value);
            }
        }
    }
}
