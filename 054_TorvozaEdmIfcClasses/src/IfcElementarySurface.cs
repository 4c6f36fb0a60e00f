/*
 * Abstract surface base that loads a 3D placement, fetched from ObjectStore by row id during
 * LoadValues, and resolves it again through ObjectStore each time Position is read.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    #warning class is abstract
    public abstract class IfcElementarySurface : IfcSurface
    {
        
        private IfcAxis2Placement3D refPosition = null;
        public IfcAxis2Placement3D Position { get { if (refPosition == null) { return null; } return ObjectStore.Get<IfcAxis2Placement3D>(refPosition); } }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            Int32? pPosition = row.Field<Int32?>("Position");
            // With a null Position column the reference stays null, and Position returns null.
            if (pPosition != null) {
                refPosition = ObjectStore.Get<IfcAxis2Placement3D>((Int32)pPosition, false);
            }
        }
        
    }
}
