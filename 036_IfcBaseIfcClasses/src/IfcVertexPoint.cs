/*
 * Ties a vertex to its point geometry, storing only the point's id wrapped in Unknown and
 * resolving it to an IfcPoint through ObjectStore on each read.
 */
using System.Data;
using Ifc.Base;
using Ifc.Base.IfcSchema;
using Ifc.Base.ObjectStoreSql;

namespace Ifc.Base.IfcClasses {
    public class IfcVertexPoint : IfcVertex, IfcPointOrVertexPoint, ISelectClass {
        private Unknown refVertexGeometry;
        public IfcPoint VertexGeometry {
            get {
                if (refVertexGeometry == null) {
                    return null;
                } else return ObjectStore.Get<IfcPoint>(refVertexGeometry);
            }
            set {
                long t = ObjectStore.SetInstanceAttribute<IfcPoint>(this, "VertexGeometry", value);
                refVertexGeometry = new Unknown((int)t);
            }
        }
        protected override void LoadValues(DataRow row) {
            base.LoadValues(row);
            // A null column leaves no reference, so VertexGeometry returns null for that vertex.
            long? t = row.Field<long?>("VertexGeometry");
            if (t.HasValue) {
                refVertexGeometry = new Unknown((int)t.Value);
            }
        }
    }
}
