/*
 * Holds the twelve dimensions of a parameterized A-shaped crane rail profile. Each dimension is
 * stored in the inherited Attributes dictionary as a boxed double? under its own name. Every
 * getter follows the same pattern: it unboxes to double? and then converts to
 * IfcPositiveLengthMeasure. Every setter converts the other way before calling SetAttribute. None
 * of the accessors checks that a value is positive, and optional and required dimensions are
 * handled identically.
 */
using Ifc.Base.IfcClasses;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcCraneRailAShapeProfileDef
    ///  SUBTYPE OF (IfcParameterizedProfileDef);
    /// 	OverallHeight	 : IfcPositiveLengthMeasure;
    /// 	BaseWidth2	 : IfcPositiveLengthMeasure;
    /// 	Radius	 : OPTIONAL IfcPositiveLengthMeasure;
    /// 	HeadWidth	 : IfcPositiveLengthMeasure;
    /// 	HeadDepth2	 : IfcPositiveLengthMeasure;
    /// 	HeadDepth3	 : IfcPositiveLengthMeasure;
    /// 	WebThickness	 : IfcPositiveLengthMeasure;
    /// 	BaseWidth4	 : IfcPositiveLengthMeasure;
    /// 	BaseDepth1	 : IfcPositiveLengthMeasure;
    /// 	BaseDepth2	 : IfcPositiveLengthMeasure;
    /// 	BaseDepth3	 : IfcPositiveLengthMeasure;
    /// 	CentreOfGravityInY	 : IfcPositiveLengthMeasure;
    /// END_ENTITY; -- IfcCraneRailAShapeProfileDef
    /// </code>
    /// </summary>
    public class IfcCraneRailAShapeProfileDef : IfcParameterizedProfileDef {

        /// <summary>
        /// The stored value must be a boxed double or null. A boxed int or float would throw
        /// InvalidCastException when unboxed to double?. Values written through the setter are
        /// already double?, so they read back without error.
        /// </summary>
        public IfcPositiveLengthMeasure OverallHeight { get { return (IfcPositiveLengthMeasure)(double?)Attributes["OverallHeight"]; } set { SetAttribute("OverallHeight", (double?)value); } }

        public IfcPositiveLengthMeasure BaseWidth2 { get { return (IfcPositiveLengthMeasure)(double?)Attributes["BaseWidth2"]; } set { SetAttribute("BaseWidth2", (double?)value); } }

        /// <summary>
        /// Radius is optional in the schema, but this accessor uses the same code path as the
        /// required dimensions. An unset radius reaches the IfcPositiveLengthMeasure conversion as
        /// a null double?.
        /// </summary>
        public IfcPositiveLengthMeasure Radius { get { return (IfcPositiveLengthMeasure)(double?)Attributes["Radius"]; } set { SetAttribute("Radius", (double?)value); } }

        public IfcPositiveLengthMeasure HeadWidth { get { return (IfcPositiveLengthMeasure)(double?)Attributes["HeadWidth"]; } set { SetAttribute("HeadWidth", (double?)value); } }

        public IfcPositiveLengthMeasure HeadDepth2 { get { return (IfcPositiveLengthMeasure)(double?)Attributes["HeadDepth2"]; } set { SetAttribute("HeadDepth2", (double?)value); } }

        public IfcPositiveLengthMeasure HeadDepth3 { get { return (IfcPositiveLengthMeasure)(double?)Attributes["HeadDepth3"]; } set { SetAttribute("HeadDepth3", (double?)value); } }

        public IfcPositiveLengthMeasure WebThickness { get { return (IfcPositiveLengthMeasure)(double?)Attributes["WebThickness"]; } set { SetAttribute("WebThickness", (double?)value); } }

        /// <summary>
        /// The numbered names (BaseWidth2, BaseWidth4, BaseDepth1 to BaseDepth3) are plain
        /// attribute keys. Renaming a property does not change the key string, which must still
        /// match the stored attribute.
        /// </summary>
        public IfcPositiveLengthMeasure BaseWidth4 { get { return (IfcPositiveLengthMeasure)(double?)Attributes["BaseWidth4"]; } set { SetAttribute("BaseWidth4", (double?)value); } }

        public IfcPositiveLengthMeasure BaseDepth1 { get { return (IfcPositiveLengthMeasure)(double?)Attributes["BaseDepth1"]; } set { SetAttribute("BaseDepth1", (double?)value); } }

        public IfcPositiveLengthMeasure BaseDepth2 { get { return (IfcPositiveLengthMeasure)(double?)Attributes["BaseDepth2"]; } set { SetAttribute("BaseDepth2", (double?)value); } }

        public IfcPositiveLengthMeasure BaseDepth3 { get { return (IfcPositiveLengthMeasure)(double?)Attributes["BaseDepth3"]; } set { SetAttribute("BaseDepth3", (double?)value); } }

        /// <summary>
        /// CentreOfGravityInY is stored and checked exactly like the other dimensions, with no
        /// range test.
        /// </summary>
        public IfcPositiveLengthMeasure CentreOfGravityInY { get { return (IfcPositiveLengthMeasure)(double?)Attributes["CentreOfGravityInY"]; } set { SetAttribute("CentreOfGravityInY", (double?)value); } }
	}
}
