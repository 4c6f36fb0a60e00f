using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the warping constant for the section.
    /// 
    /// NOTE   The warping constant for the section measure is used in
    /// grillage analysis for calculating torsional warping distortion.
    /// </remarks>
    public struct IfcWarpingConstantMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null when unset, and a default struct is null. The value is stored without rounding or
        /// validation, and null survives both implicit conversions unchanged.
        /// </summary>
        private decimal? value;
        public IfcWarpingConstantMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcWarpingConstantMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcWarpingConstantMeasure(decimal? netValue)
        {
            return new IfcWarpingConstantMeasure(netValue);
        }
        /// <summary>
        /// The current culture sets the decimal separator. A null value yields an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
