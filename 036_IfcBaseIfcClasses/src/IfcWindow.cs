/*
 * Gives a window its overall height and width as positive length measures, each stored in the
 * Attributes store as a nullable double.
 */
using Ifc.Base.IfcSchema;

namespace Ifc.Base.IfcClasses {
    public class IfcWindow : IfcBuildingElement {
        public IfcPositiveLengthMeasure OverallHeight {
            get {
                // The getter unboxes to double? before converting, so the stored value must be
                // null or a boxed double.
                return (IfcPositiveLengthMeasure)(double?)Attributes["OverallHeight"];
            }
            set {
                this.SetAttribute<double?>("OverallHeight", (double?)value);
            }
        }
        public IfcPositiveLengthMeasure OverallWidth {
            get {
                return (IfcPositiveLengthMeasure)(double?)Attributes["OverallWidth"];
            }
            set {
                this.SetAttribute<double?>("OverallWidth", (double?)value);
            }
        }
    }
}
