/*
 * Holds the edge list of a loop as an aggregate reference that ObjectStore looks up by row id at
 * load time. The EdgeList getter asks ObjectStore again with that reference on every read.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcEdgeLoop : IfcLoop
    {
        private EdmAggregate<IfcOrientedEdge> aggEdgeList = null;
        public EdmAggregate<IfcOrientedEdge> EdgeList { get { if (aggEdgeList == null) { return null; } return ObjectStore.Get<EdmAggregate<IfcOrientedEdge>>(aggEdgeList); } }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            Int32? pEdgeList = row.Field<Int32?>("EdgeList");
            // A null column leaves the aggregate null, so EdgeList returns null.
            if (pEdgeList != null) {
                aggEdgeList = ObjectStore.Get<EdmAggregate<IfcOrientedEdge>>((Int32)pEdgeList, false);
            }
        }
        
    }
}
