/*
 * Adds an extrusion depth and a direction to a swept area solid. The direction is fetched from
 * ObjectStore by row id during LoadValues, and the ExtrudedDirection getter resolves it again on
 * each read.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcExtrudedAreaSolid : IfcSweptAreaSolid
    {
        
        private IfcDirection refExtrudedDirection = null;
        public IfcPositiveLengthMeasure Depth { get; private set; }
        public IfcDirection ExtrudedDirection { get { if (refExtrudedDirection == null) { return null; } return ObjectStore.Get<IfcDirection>(refExtrudedDirection); } }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            // A DBNull Depth gives null through the measure's implicit conversion from Decimal?.
            this.Depth = row.Field<Decimal?>("Depth");
            Int32? pExtrudedDirection = row.Field<Int32?>("ExtrudedDirection");
            // A null column keeps the direction reference null, so the getter returns null.
            if (pExtrudedDirection != null) {
                refExtrudedDirection = ObjectStore.Get<IfcDirection>((Int32)pExtrudedDirection, false);
            }
        }
        
    }
}
