using Ifc.Base.IfcClasses;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcCurveStyle
    ///  SUBTYPE OF (IfcPresentationStyle);
    /// 	CurveFont	 : OPTIONAL IfcCurveFontOrScaledCurveFontSelect;
    /// 	CurveWidth	 : OPTIONAL IfcSizeSelect;
    /// 	CurveColour	 : OPTIONAL IfcColour;
    /// WHERE
    /// 	WR21	 : EXISTS(CurveFont) OR EXISTS(CurveColour) OR EXISTS(CurveWidth);
    /// END_ENTITY; -- IfcCurveStyle
    /// </code>
    /// </summary>
    public class IfcCurveStyle : IfcPresentationStyle, IfcPresentationStyleSelect {

        /// <summary>
        /// Untyped select; WR21 requires at least one of the three attributes, but nothing here
        /// enforces that.
        /// </summary>
        public object CurveFont { get { return Attributes["CurveFont"]; } set { SetAttribute("CurveFont", value); } }

        /// <summary>
        /// A direct cast, so a stored value that is not an IfcSizeSelect throws on read.
        /// </summary>
        public IfcSizeSelect CurveWidth { get { return (IfcSizeSelect)Attributes["CurveWidth"]; } set { SetAttribute("CurveWidth", value); } }

        public object CurveColour { get { return Attributes["CurveColour"]; } set { SetAttribute("CurveColour", value); } }
	}
}
