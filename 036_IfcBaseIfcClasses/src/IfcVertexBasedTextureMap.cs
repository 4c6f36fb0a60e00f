/*
 * Pairs a texture map's TextureVertices and TexturePoints aggregates, each cached as an object,
 * written through ObjectStore by its setter and restored by LoadValues from its own DataRow
 * column.
 */
using System.Data;
using Ifc.Base;
using Ifc.Base.IfcSchema;
using Ifc.Base.ObjectStoreSql;

namespace Ifc.Base.IfcClasses {
    public class IfcVertexBasedTextureMap : Instance {
        /// <summary>
        /// Null until set or loaded; the getter then returns null rather than querying ObjectStore.
        /// </summary>
        private Aggregate<IfcTextureVertex> aggTextureVertices;
        private Aggregate<IfcCartesianPoint> aggTexturePoints;
        public Aggregate<IfcTextureVertex> TextureVertices {
            get {
                if (aggTextureVertices == null) {
                    return null;
                } else return ObjectStore.Get<Aggregate<IfcTextureVertex>>(aggTextureVertices);
            }
            set {
                // The store is written before the field, so a failing store call leaves the
                // previous aggregate in place.
                ObjectStore.SetAggregateAttribute<IfcTextureVertex>(this, "TextureVertices", value);
                aggTextureVertices = value;
            }
        }
        public Aggregate<IfcCartesianPoint> TexturePoints {
            get {
                if (aggTexturePoints == null) {
                    return null;
                } else return ObjectStore.Get<Aggregate<IfcCartesianPoint>>(aggTexturePoints);
            }
            set {
                ObjectStore.SetAggregateAttribute<IfcCartesianPoint>(this, "TexturePoints", value);
                aggTexturePoints = value;
            }
        }
        protected override void LoadValues(DataRow row) {
            // The two aggregate columns are read independently, so one may be present while the
            // other stays null.
            long? t = row.Field<long?>("TextureVertices");
            if (t.HasValue) {
                aggTextureVertices = ObjectStore.Get<Aggregate<IfcTextureVertex>>((int)t.Value);
            }
            long? ae = row.Field<long?>("TexturePoints");
            if (ae.HasValue) {
                aggTexturePoints = ObjectStore.Get<Aggregate<IfcCartesianPoint>>((int)ae.Value);
            }
        }
    }
}
