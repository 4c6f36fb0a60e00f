/*
 * Stores a virtual grid intersection as two aggregates, the intersecting grid axes and the offset
 * distances, each cached as an object, set through ObjectStore and reloaded by LoadValues from
 * columns named after the properties.
 */
using System.Data;
using Ifc.Base;
using Ifc.Base.IfcSchema;
using Ifc.Base.ObjectStoreSql;

namespace Ifc.Base.IfcClasses {
    public class IfcVirtualGridIntersection : Instance {
        private Aggregate<IfcGridAxis> aggIntersectingAxes;
        /// <summary>
        /// Holds length measures rather than instance references, yet goes through the same
        /// aggregate storage as the axes.
        /// </summary>
        private Aggregate<IfcLengthMeasure> aggOffsetDistances;
        public Aggregate<IfcGridAxis> IntersectingAxes {
            get {
                if (aggIntersectingAxes == null) {
                    return null;
                } else return ObjectStore.Get<Aggregate<IfcGridAxis>>(aggIntersectingAxes);
            }
            set {
                ObjectStore.SetAggregateAttribute<IfcGridAxis>(this, "IntersectingAxes", value);
                aggIntersectingAxes = value;
            }
        }
        public Aggregate<IfcLengthMeasure> OffsetDistances {
            get {
                if (aggOffsetDistances == null) {
                    return null;
                } else return ObjectStore.Get<Aggregate<IfcLengthMeasure>>(aggOffsetDistances);
            }
            set {
                ObjectStore.SetAggregateAttribute<IfcLengthMeasure>(this, "OffsetDistances", value);
                aggOffsetDistances = value;
            }
        }
        protected override void LoadValues(DataRow row) {
            // Each column is checked separately; a null column leaves that aggregate null, and its
            // getter then returns null.
            long? t = row.Field<long?>("IntersectingAxes");
            if (t.HasValue) {
                aggIntersectingAxes = ObjectStore.Get<Aggregate<IfcGridAxis>>((int)t.Value);
            }
            long? ae = row.Field<long?>("OffsetDistances");
            if (ae.HasValue) {
                aggOffsetDistances = ObjectStore.Get<Aggregate<IfcLengthMeasure>>((int)ae.Value);
            }
        }
    }
}
