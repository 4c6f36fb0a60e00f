/*
 * Stores the cone's height and bottom radius as doubles in the inherited Attributes table,
 * converting through double? in both directions.
 */
namespace Ifc.Base.IfcClasses {
    using Ifc.Base;
    
    public class IfcRightCircularCone : IfcCsgPrimitive3D {
        public IfcPositiveLengthMeasure Height {
            get{
                // Fails with a cast error if the stored object is neither a double nor null.
                return (IfcPositiveLengthMeasure)(double?)Attributes["Height"];
            }
            set{
                SetAttribute("Height", (double?)value);
            }
        }
        public IfcPositiveLengthMeasure BottomRadius {
            get{
                return (IfcPositiveLengthMeasure)(double?)Attributes["BottomRadius"];
            }
            set{
                SetAttribute("BottomRadius", (double?)value);
            }
        }
    }
}
