/*
 * Abstract solid base that loads two references from a data row. The swept profile id is wrapped
 * in an EdmUnknown, while the placement is fetched from ObjectStore as an IfcAxis2Placement3D at
 * load time. Both getters resolve through ObjectStore on each read, so the profile's concrete type
 * is only settled when SweptArea is called.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    #warning class is abstract
    public abstract class IfcSweptAreaSolid : IfcSolidModel
    {
        
        private EdmUnknown refSweptArea = null;
        private IfcAxis2Placement3D refPosition = null;
        public IfcProfileDef SweptArea { get { if (refSweptArea == null) { return null; } return ObjectStore.Get<IfcProfileDef>(refSweptArea); } }
        public IfcAxis2Placement3D Position { get { if (refPosition == null) { return null; } return ObjectStore.Get<IfcAxis2Placement3D>(refPosition); } }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            Int32? pSweptArea = row.Field<Int32?>("SweptArea");
            // A null SweptArea column leaves the wrapper null, and the getter returns null.
            if (pSweptArea != null) {
                refSweptArea = new EdmUnknown((Int32)pSweptArea);
            }
            Int32? pPosition = row.Field<Int32?>("Position");
            // A null Position column keeps the reference null in the same way.
            if (pPosition != null) {
                refPosition = ObjectStore.Get<IfcAxis2Placement3D>((Int32)pPosition, false);
            }
        }
        
    }
}
