/*
 * Defines one dash pattern as a visible length and an invisible length, both held in the
 * Attributes store as double? values.
 */
using Ifc.Base.IfcClasses;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcCurveStyleFontPattern;
    /// 	VisibleSegmentLength	 : IfcLengthMeasure;
    /// 	InvisibleSegmentLength	 : IfcPositiveLengthMeasure;
    /// END_ENTITY; -- IfcCurveStyleFontPattern
    /// </code>
    /// </summary>
    public class IfcCurveStyleFontPattern : Instance {

        /// <summary>
        /// VisibleSegmentLength is a plain IfcLengthMeasure rather than a positive measure. Both
        /// properties unbox as double? and require a boxed double or null.
        /// </summary>
        public IfcLengthMeasure VisibleSegmentLength { get { return (IfcLengthMeasure)(double?)Attributes["VisibleSegmentLength"]; } set { SetAttribute("VisibleSegmentLength", (double?)value); } }

        /// <summary>
        /// The setter stores the converted double? without checking that it is positive.
        /// </summary>
        public IfcPositiveLengthMeasure InvisibleSegmentLength { get { return (IfcPositiveLengthMeasure)(double?)Attributes["InvisibleSegmentLength"]; } set { SetAttribute("InvisibleSegmentLength", (double?)value); } }
	}
}
