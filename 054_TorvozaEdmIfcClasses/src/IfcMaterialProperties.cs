/*
 * Abstract base that stores a material reference fetched from ObjectStore by row id. The Material
 * getter resolves it again on each read. LoadValues makes no base call, so only the Material
 * column is read here.
 */
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    #warning class is abstract
    public abstract class IfcMaterialProperties : EdmInstance
    {
        private IfcMaterial refMaterial = null;
        public IfcMaterial Material { get { if (refMaterial == null) { return null; } return ObjectStore.Get<IfcMaterial>(refMaterial); } }
        protected override void LoadValues(DataRow row)
        {
            Int32? pMaterial = row.Field<Int32?>("Material");
            // A null Material column keeps the reference null, and the getter returns null.
            if (pMaterial != null) {
                refMaterial = ObjectStore.Get<IfcMaterial>((Int32)pMaterial, false);
            }
        }
        
    }
}
