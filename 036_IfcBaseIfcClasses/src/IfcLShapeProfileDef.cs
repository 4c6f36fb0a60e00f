/*
 * Exposes the dimensions of an L-shaped profile: depth, width, thickness, two radii, the leg slope
 * as a plane angle, and the two centre-of-gravity offsets. Each sits in the Attributes table under
 * its own name as a nullable double, converted to its measure type on read and from it on write,
 * with no checks in between.
 */
namespace Ifc.Base.IfcClasses
{
    public class IfcLShapeProfileDef : IfcParameterizedProfileDef
    {

        public IfcPositiveLengthMeasure Depth
        {
            get
            {
                // The (double?) cast unboxes, so the table must hold a boxed double or null for
                // this key; any other boxed numeric type throws InvalidCastException.
                return (IfcPositiveLengthMeasure)(double?)Attributes["Depth"];
            }
            set
            {
                this.SetAttribute<double?>("Depth", value);
            }
        }

        public IfcPositiveLengthMeasure Width
        {
            get
            {
                return (IfcPositiveLengthMeasure)(double?)Attributes["Width"];
            }
            set
            {
                this.SetAttribute<double?>("Width", value);
            }
        }

        public IfcPositiveLengthMeasure Thickness
        {
            get
            {
                return (IfcPositiveLengthMeasure)(double?)Attributes["Thickness"];
            }
            set
            {
                this.SetAttribute<double?>("Thickness", value);
            }
        }

        public IfcPositiveLengthMeasure FilletRadius
        {
            get
            {
                return (IfcPositiveLengthMeasure)(double?)Attributes["FilletRadius"];
            }
            set
            {
                this.SetAttribute<double?>("FilletRadius", value);
            }
        }

        public IfcPositiveLengthMeasure EdgeRadius
        {
            get
            {
                return (IfcPositiveLengthMeasure)(double?)Attributes["EdgeRadius"];
            }
            set
            {
                this.SetAttribute<double?>("EdgeRadius", value);
            }
        }

        public IfcPlaneAngleMeasure LegSlope
        {
            get
            {
                // The angle is kept as a plain double like the lengths. The getter applies no unit
                // conversion of its own, so the number comes back as it was set.
                return (IfcPlaneAngleMeasure)(double?)Attributes["LegSlope"];
            }
            set
            {
                this.SetAttribute<double?>("LegSlope", value);
            }
        }

        public IfcPositiveLengthMeasure CentreOfGravityInX
        {
            get
            {
                return (IfcPositiveLengthMeasure)(double?)Attributes["CentreOfGravityInX"];
            }
            set
            {
                this.SetAttribute<double?>("CentreOfGravityInX", value);
            }
        }

        public IfcPositiveLengthMeasure CentreOfGravityInY
        {
            get
            {
                return (IfcPositiveLengthMeasure)(double?)Attributes["CentreOfGravityInY"];
            }
            set
            {
                this.SetAttribute<double?>("CentreOfGravityInY", value);
            }
        }

    }


}
