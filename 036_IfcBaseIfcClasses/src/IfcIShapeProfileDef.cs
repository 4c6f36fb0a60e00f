/*
 * Exposes the five dimensions of an I-shaped profile as positive length measures. Each is stored
 * in the Attributes table as a nullable double under its own key and converted on the way in and
 * out.
 */
namespace Ifc.Base.IfcClasses
{
    public class IfcIShapeProfileDef : IfcParameterizedProfileDef
    {

        public IfcPositiveLengthMeasure OverallWidth
        {
            get
            {
                // This is an unboxing cast, so only a boxed double or null can be read here; a
                // boxed int or float in the table throws InvalidCastException.
                return (IfcPositiveLengthMeasure)(double?)Attributes["OverallWidth"];
            }
            set
            {
                this.SetAttribute<double?>("OverallWidth", value);
            }
        }

        public IfcPositiveLengthMeasure OverallDepth
        {
            get
            {
                return (IfcPositiveLengthMeasure)(double?)Attributes["OverallDepth"];
            }
            set
            {
                this.SetAttribute<double?>("OverallDepth", value);
            }
        }

        public IfcPositiveLengthMeasure WebThickness
        {
            get
            {
                return (IfcPositiveLengthMeasure)(double?)Attributes["WebThickness"];
            }
            set
            {
                this.SetAttribute<double?>("WebThickness", value);
            }
        }

        public IfcPositiveLengthMeasure FlangeThickness
        {
            get
            {
                return (IfcPositiveLengthMeasure)(double?)Attributes["FlangeThickness"];
            }
            set
            {
                this.SetAttribute<double?>("FlangeThickness", value);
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

    }


}
