/*
 * Extends the rectangle profile with a rounding radius held as a double in the inherited
 * Attributes table.
 */
namespace Ifc.Base.IfcClasses {
    using Ifc.Base;
    
    public class IfcRoundedRectangleProfileDef : IfcRectangleProfileDef {
        public IfcPositiveLengthMeasure RoundingRadius {
            get{
                return (IfcPositiveLengthMeasure)(double?)Attributes["RoundingRadius"];
            }
            set{
                SetAttribute("RoundingRadius", (double?)value);
            }
        }
    }
}
