/*
 * Exposes two ratio values stored in the inherited Attributes table, converted through double? on
 * read and write.
 */
namespace Ifc.Base.IfcClasses {
    using Ifc.Base;
    
    public class IfcRelaxation : Ifc.Base.Instance  {
        public IfcNormalisedRatioMeasure RelaxationValue {
            get{
                // The stored value must be a boxed double or null; any other boxed type makes the
                // unboxing cast throw.
                return (IfcNormalisedRatioMeasure)(double?)Attributes["RelaxationValue"];
            }
            set{
                SetAttribute("RelaxationValue", (double?)value);
            }
        }
        
        public IfcNormalisedRatioMeasure InitialStress {
            get{
                return (IfcNormalisedRatioMeasure)(double?)Attributes["InitialStress"];
            }
            set{
                SetAttribute("InitialStress", (double?)value);
            }
        }
    }
}
