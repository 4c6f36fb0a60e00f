// WARNING: This code is machine generated.
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// The Z profile dimensions are each stored as a nullable double in the inherited attribute
    /// dictionary and are wrapped in a positive length measure when read.
    /// </summary>
    public class IfcZShapeProfileDef : IfcParameterizedProfileDef
    {
        /// <summary>
        /// The getter casts to double? first, so a null stored value reaches the measure conversion
        /// as null. The setter stores the measure's double? value, not the measure itself.
        /// </summary>
        public IfcPositiveLengthMeasure Depth { get { return (IfcPositiveLengthMeasure)(double?)Attributes["Depth"]; } set { SetAttribute("Depth", (double?)value); } }
        public IfcPositiveLengthMeasure FlangeWidth { get { return (IfcPositiveLengthMeasure)(double?)Attributes["FlangeWidth"]; } set { SetAttribute("FlangeWidth", (double?)value); } }
        public IfcPositiveLengthMeasure WebThickness { get { return (IfcPositiveLengthMeasure)(double?)Attributes["WebThickness"]; } set { SetAttribute("WebThickness", (double?)value); } }
        public IfcPositiveLengthMeasure FlangeThickness { get { return (IfcPositiveLengthMeasure)(double?)Attributes["FlangeThickness"]; } set { SetAttribute("FlangeThickness", (double?)value); } }
        public IfcPositiveLengthMeasure FilletRadius { get { return (IfcPositiveLengthMeasure)(double?)Attributes["FilletRadius"]; } set { SetAttribute("FilletRadius", (double?)value); } }
        public IfcPositiveLengthMeasure EdgeRadius { get { return (IfcPositiveLengthMeasure)(double?)Attributes["EdgeRadius"]; } set { SetAttribute("EdgeRadius", (double?)value); } }
    } // class IfcZShapeProfileDef
} // namespace
