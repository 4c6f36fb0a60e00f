/*
 * Keeps a cylinder's height and radius in the inherited Attributes table, read and written through
 * a double? conversion.
 */
namespace Ifc.Base.IfcClasses {
    using Ifc.Base;
    
    public class IfcRightCircularCylinder : IfcCsgPrimitive3D {
        public IfcPositiveLengthMeasure Height {
            get{
                return (IfcPositiveLengthMeasure)(double?)Attributes["Height"];
            }
            set{
                SetAttribute("Height", (double?)value);
            }
        }
        public IfcPositiveLengthMeasure Radius {
            get{
                // Like Height, this unboxing cast needs a stored double or null.
                return (IfcPositiveLengthMeasure)(double?)Attributes["Radius"];
            }
            set{
                SetAttribute("Radius", (double?)value);
            }
        }
    }
}
