/*
 * Adds a radius, stored as a double in the inherited Attributes table, to the edge feature base.
 */
namespace Ifc.Base.IfcClasses {
    using Ifc.Base;
    
    public class IfcRoundedEdgeFeature : IfcEdgeFeature {
        public IfcPositiveLengthMeasure Radius {
            get{
                return (IfcPositiveLengthMeasure)(double?)Attributes["Radius"];
            }
            set{
                SetAttribute("Radius", (double?)value);
            }
        }
    }
}
