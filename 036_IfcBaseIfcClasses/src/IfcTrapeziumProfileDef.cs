/*
 * Exposes the four dimension attributes of a trapezium profile as measure types, each kept in the
 * Attributes store as a nullable double under its own name.
 */
using Ifc.Base.IfcSchema;

namespace Ifc.Base.IfcClasses {
    public class IfcTrapeziumProfileDef : IfcParameterizedProfileDef {
        public IfcPositiveLengthMeasure BottomXDim {
            get {
                // The stored object must be null or a boxed double for the unboxing cast to
                // double? to succeed; the result is then converted to the measure type.
                return (IfcPositiveLengthMeasure)(double?)Attributes["BottomXDim"];
            }
            set {
                this.SetAttribute<double?>("BottomXDim", (double?)value);
            }
        }
        public IfcPositiveLengthMeasure TopXDim {
            get {
                return (IfcPositiveLengthMeasure)(double?)Attributes["TopXDim"];
            }
            set {
                this.SetAttribute<double?>("TopXDim", (double?)value);
            }
        }
        public IfcPositiveLengthMeasure YDim {
            get {
                return (IfcPositiveLengthMeasure)(double?)Attributes["YDim"];
            }
            set {
                this.SetAttribute<double?>("YDim", (double?)value);
            }
        }
        public IfcLengthMeasure TopXOffset {
            get {
                return (IfcLengthMeasure)(double?)Attributes["TopXOffset"];
            }
            set {
                this.SetAttribute<double?>("TopXOffset", (double?)value);
            }
        }
    }
}
