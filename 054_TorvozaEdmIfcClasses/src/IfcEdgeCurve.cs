/*
 * Extends an edge with a nullable same-sense flag and a curve id kept as an EdmUnknown, which the
 * EdgeGeometry getter resolves as IfcCurve through ObjectStore on each read. base.LoadValues runs
 * first, so the start and end vertices are read from the same row.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcEdgeCurve : IfcEdge, IfcCurveOrEdgeCurve, ISelectClass
    {
        
        private EdmUnknown refEdgeGeometry = null;
        public Boolean? SameSense { get; private set; }
        public IfcCurve EdgeGeometry { get { if (refEdgeGeometry == null) { return null; } return ObjectStore.Get<IfcCurve>(refEdgeGeometry); } }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            this.SameSense = row.Field<Boolean?>("SameSense");
            Int32? pEdgeGeometry = row.Field<Int32?>("EdgeGeometry");
            // With no EdgeGeometry value the reference stays null, and the getter returns null.
            if (pEdgeGeometry != null) {
                refEdgeGeometry = new EdmUnknown((Int32)pEdgeGeometry);
            }
        }
        
    }
}
