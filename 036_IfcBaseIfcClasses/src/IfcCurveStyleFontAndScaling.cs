using Ifc.Base.IfcClasses;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcCurveStyleFontAndScaling;
    /// 	Name	 : OPTIONAL IfcLabel;
    /// 	CurveFont	 : IfcCurveStyleFontSelect;
    /// 	CurveFontScaling	 : IfcPositiveRatioMeasure;
    /// END_ENTITY; -- IfcCurveStyleFontAndScaling
    /// </code>
    /// </summary>
    public class IfcCurveStyleFontAndScaling : Instance, IfcCurveFontOrScaledCurveFontSelect {

        /// <summary>
        /// Optional label stored as a plain string.
        /// </summary>
        public IfcLabel Name { get { return (IfcLabel)(string)Attributes["Name"]; } set { SetAttribute("Name", (string)value); } }

        /// <summary>
        /// The font select is stored untyped.
        /// </summary>
        public object CurveFont { get { return Attributes["CurveFont"]; } set { SetAttribute("CurveFont", value); } }

        /// <summary>
        /// Stored as double?; nothing here checks that the value is positive.
        /// </summary>
        public IfcPositiveRatioMeasure CurveFontScaling { get { return (IfcPositiveRatioMeasure)(double?)Attributes["CurveFontScaling"]; } set { SetAttribute("CurveFontScaling", (double?)value); } }
	}
}
