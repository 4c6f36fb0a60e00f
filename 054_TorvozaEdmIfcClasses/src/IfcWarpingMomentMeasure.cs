using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the warping moment used in grillage analysis for calculating
    /// torsional warping distortion.
    /// </remarks>
    public struct IfcWarpingMomentMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null means unset. No sign check is made, so both negative and positive moments are
        /// stored as given.
        /// </summary>
        private decimal? value;
        public IfcWarpingMomentMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcWarpingMomentMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcWarpingMomentMeasure(decimal? netValue)
        {
            return new IfcWarpingMomentMeasure(netValue);
        }
        /// <summary>
        /// A null value prints as an empty string. Other values use current-culture formatting.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
