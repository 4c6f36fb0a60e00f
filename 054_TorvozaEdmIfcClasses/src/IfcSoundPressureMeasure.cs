using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the local variation in pressure above and below
    /// atmospheric pressure. The reference value for 0dB is 2 * 10-5 Pa.
    /// </remarks>
    public struct IfcSoundPressureMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null when unset. The stored number is not converted between pascals and decibels, so the
        /// caller's scale is kept.
        /// </summary>
        private decimal? value;
        public IfcSoundPressureMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcSoundPressureMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcSoundPressureMeasure(decimal? netValue)
        {
            return new IfcSoundPressureMeasure(netValue);
        }
        /// <summary>
        /// Output depends on the current culture. A null value prints as an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
