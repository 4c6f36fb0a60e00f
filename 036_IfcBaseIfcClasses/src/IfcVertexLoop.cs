/*
 * Represents a loop made of one vertex, kept as an Unknown-wrapped id that the getter resolves to
 * an IfcVertex through ObjectStore.
 */
using System.Data;
using Ifc.Base;
using Ifc.Base.IfcSchema;
using Ifc.Base.ObjectStoreSql;

namespace Ifc.Base.IfcClasses {
    public class IfcVertexLoop : IfcLoop {
        private Unknown refLoopVertex;
        public IfcVertex LoopVertex {
            get {
                if (refLoopVertex == null) {
                    return null;
                } else return ObjectStore.Get<IfcVertex>(refLoopVertex);
            }
            set {
                // The id returned by the store is wrapped so later reads resolve the instance just
                // written.
                long t = ObjectStore.SetInstanceAttribute<IfcVertex>(this, "LoopVertex", value);
                refLoopVertex = new Unknown((int)t);
            }
        }
        protected override void LoadValues(DataRow row) {
            base.LoadValues(row);
            long? t = row.Field<long?>("LoopVertex");
            if (t.HasValue) {
                refLoopVertex = new Unknown((int)t.Value);
            }
        }
    }
}
