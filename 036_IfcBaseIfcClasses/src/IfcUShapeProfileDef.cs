/*
 * Exposes the eight dimensions of a U-shaped profile as measure properties, each stored in the
 * Attributes store as a nullable double keyed by the property's name. Seven use
 * IfcPositiveLengthMeasure and FlangeSlope uses IfcPlaneAngleMeasure; the class keeps no fields of
 * its own and has no LoadValues override.
 */
using Ifc.Base.IfcSchema;

namespace Ifc.Base.IfcClasses {
    public class IfcUShapeProfileDef : IfcParameterizedProfileDef {
        public IfcPositiveLengthMeasure Depth {
            get {
                // The getter unboxes the stored object to double?, so only null or a boxed double
                // is accepted before conversion to the measure type.
                return (IfcPositiveLengthMeasure)(double?)Attributes["Depth"];
            }
            set {
                // The setter converts the measure back to double? before storing, so the getter's
                // unboxing sees the same type.
                this.SetAttribute<double?>("Depth", (double?)value);
            }
        }
        public IfcPositiveLengthMeasure FlangeWidth {
            get {
                return (IfcPositiveLengthMeasure)(double?)Attributes["FlangeWidth"];
            }
            set {
                this.SetAttribute<double?>("FlangeWidth", (double?)value);
            }
        }
        public IfcPositiveLengthMeasure WebThickness {
            get {
                return (IfcPositiveLengthMeasure)(double?)Attributes["WebThickness"];
            }
            set {
                this.SetAttribute<double?>("WebThickness", (double?)value);
            }
        }
        public IfcPositiveLengthMeasure FlangeThickness {
            get {
                return (IfcPositiveLengthMeasure)(double?)Attributes["FlangeThickness"];
            }
            set {
                this.SetAttribute<double?>("FlangeThickness", (double?)value);
            }
        }
        public IfcPositiveLengthMeasure FilletRadius {
            get {
                return (IfcPositiveLengthMeasure)(double?)Attributes["FilletRadius"];
            }
            set {
                this.SetAttribute<double?>("FilletRadius", (double?)value);
            }
        }
        public IfcPositiveLengthMeasure EdgeRadius {
            get {
                return (IfcPositiveLengthMeasure)(double?)Attributes["EdgeRadius"];
            }
            set {
                this.SetAttribute<double?>("EdgeRadius", (double?)value);
            }
        }
        public IfcPlaneAngleMeasure FlangeSlope {
            get {
                // FlangeSlope goes through the same double? storage as the lengths; only the
                // wrapper type differs.
                return (IfcPlaneAngleMeasure)(double?)Attributes["FlangeSlope"];
            }
            set {
                this.SetAttribute<double?>("FlangeSlope", (double?)value);
            }
        }
        public IfcPositiveLengthMeasure CentreOfGravityInX {
            get {
                return (IfcPositiveLengthMeasure)(double?)Attributes["CentreOfGravityInX"];
            }
            set {
                this.SetAttribute<double?>("CentreOfGravityInX", (double?)value);
            }
        }
    }
}
