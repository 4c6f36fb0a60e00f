/*
 * Adds to the swept-area solid base a revolution angle, stored as a double in Attributes, and an
 * axis placement reference.
 */
namespace Ifc.Base.IfcClasses {
    using Ifc.Base;
    using System.Data;
    
    public class IfcRevolvedAreaSolid : IfcSweptAreaSolid {
        /// <summary>
        /// Holds the placement object itself. The setter caches value after registering it with
        /// ObjectStore, and the getter resolves it again through the store.
        /// </summary>
        private IfcAxis1Placement refAxis;
        public IfcPlaneAngleMeasure Angle {
            get{
                return (IfcPlaneAngleMeasure)(double?)Attributes["Angle"];
            }
            set{
                SetAttribute("Angle", (double?)value);
            }
        }
        
        public IfcAxis1Placement Axis {
            get{
                if (refAxis == null) {
                    return null;
                }
                return ObjectStore.Get<IfcAxis1Placement>((IInstance)refAxis);
            }
            set {
                ObjectStore.SetInstanceAttribute<IfcAxis1Placement>(this, "Axis", value);
                refAxis = value;
            }
        }
        protected override void LoadValues(System.Data.DataRow row) {
            // The base class loads its columns before the Axis reference is read.
            base.LoadValues(row);
            long? val_Axis;
            if((val_Axis=row.Field<long?>("Axis"))!=null ) {
                refAxis = ObjectStore.Get<IfcAxis1Placement>((long)(int)val_Axis.Value);
            }
        }
    }
}
