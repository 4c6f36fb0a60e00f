/*
 * Keeps the start and end vertex ids of an edge as EdmUnknown wrappers instead of fetching typed
 * references while loading. The EdgeStart and EdgeEnd getters resolve those wrappers through
 * ObjectStore as IfcVertex on each read.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcEdge : IfcTopologicalRepresentationItem
    {
        private EdmUnknown refEdgeStart = null;
        private EdmUnknown refEdgeEnd = null;
        public IfcVertex EdgeStart { get { if (refEdgeStart == null) { return null; } return ObjectStore.Get<IfcVertex>(refEdgeStart); } }
        public IfcVertex EdgeEnd { get { if (refEdgeEnd == null) { return null; } return ObjectStore.Get<IfcVertex>(refEdgeEnd); } }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            Int32? pEdgeStart = row.Field<Int32?>("EdgeStart");
            // A null column keeps the reference null, so the matching getter returns null.
            if (pEdgeStart != null) {
                refEdgeStart = new EdmUnknown((Int32)pEdgeStart);
            }
            Int32? pEdgeEnd = row.Field<Int32?>("EdgeEnd");
            if (pEdgeEnd != null) {
                refEdgeEnd = new EdmUnknown((Int32)pEdgeEnd);
            }
        }
        
    }
}
