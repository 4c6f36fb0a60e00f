/*
 * Holds the nine dimensions of a parameterized F-shaped crane rail profile in the inherited
 * Attributes store. Each dimension is unboxed to double? on read and converted from double? on
 * write. No accessor checks positivity or whether a required value is present.
 */
using Ifc.Base.IfcClasses;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcCraneRailFShapeProfileDef
    ///  SUBTYPE OF (IfcParameterizedProfileDef);
    /// 	OverallHeight	 : IfcPositiveLengthMeasure;
    /// 	HeadWidth	 : IfcPositiveLengthMeasure;
    /// 	Radius	 : OPTIONAL IfcPositiveLengthMeasure;
    /// 	HeadDepth2	 : IfcPositiveLengthMeasure;
    /// 	HeadDepth3	 : IfcPositiveLengthMeasure;
    /// 	WebThickness	 : IfcPositiveLengthMeasure;
    /// 	BaseDepth1	 : IfcPositiveLengthMeasure;
    /// 	BaseDepth2	 : IfcPositiveLengthMeasure;
    /// 	CentreOfGravityInY	 : IfcPositiveLengthMeasure;
    /// END_ENTITY; -- IfcCraneRailFShapeProfileDef
    /// </code>
    /// </summary>
    public class IfcCraneRailFShapeProfileDef : IfcParameterizedProfileDef {

        /// <summary>
        /// A boxed double or null is the only stored form this getter can unbox. Any other numeric
        /// box throws InvalidCastException before the conversion to IfcPositiveLengthMeasure runs.
        /// </summary>
        public IfcPositiveLengthMeasure OverallHeight { get { return (IfcPositiveLengthMeasure)(double?)Attributes["OverallHeight"]; } set { SetAttribute("OverallHeight", (double?)value); } }

        public IfcPositiveLengthMeasure HeadWidth { get { return (IfcPositiveLengthMeasure)(double?)Attributes["HeadWidth"]; } set { SetAttribute("HeadWidth", (double?)value); } }

        /// <summary>
        /// This optional radius is read the same way as the required dimensions, so when it is
        /// missing a null double? reaches the conversion.
        /// </summary>
        public IfcPositiveLengthMeasure Radius { get { return (IfcPositiveLengthMeasure)(double?)Attributes["Radius"]; } set { SetAttribute("Radius", (double?)value); } }

        public IfcPositiveLengthMeasure HeadDepth2 { get { return (IfcPositiveLengthMeasure)(double?)Attributes["HeadDepth2"]; } set { SetAttribute("HeadDepth2", (double?)value); } }

        public IfcPositiveLengthMeasure HeadDepth3 { get { return (IfcPositiveLengthMeasure)(double?)Attributes["HeadDepth3"]; } set { SetAttribute("HeadDepth3", (double?)value); } }

        public IfcPositiveLengthMeasure WebThickness { get { return (IfcPositiveLengthMeasure)(double?)Attributes["WebThickness"]; } set { SetAttribute("WebThickness", (double?)value); } }

        public IfcPositiveLengthMeasure BaseDepth1 { get { return (IfcPositiveLengthMeasure)(double?)Attributes["BaseDepth1"]; } set { SetAttribute("BaseDepth1", (double?)value); } }

        public IfcPositiveLengthMeasure BaseDepth2 { get { return (IfcPositiveLengthMeasure)(double?)Attributes["BaseDepth2"]; } set { SetAttribute("BaseDepth2", (double?)value); } }

        /// <summary>
        /// This attribute follows the same double? round trip as the other dimensions. The key
        /// string "CentreOfGravityInY" must match the stored attribute name.
        /// </summary>
        public IfcPositiveLengthMeasure CentreOfGravityInY { get { return (IfcPositiveLengthMeasure)(double?)Attributes["CentreOfGravityInY"]; } set { SetAttribute("CentreOfGravityInY", (double?)value); } }
	}
}
