using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the energy per unit time flowing from the source, given by
    /// the product of the sound pressure and the particle velocity integrated over a
    /// surface around the source. The reference value for 0dB is 10^-12 W.
    /// </remarks>
    public struct IfcSoundPowerMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null means unset. Nothing converts between decibels and watts here, so whichever scale
        /// the caller used is stored as is.
        /// </summary>
        private decimal? value;
        public IfcSoundPowerMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcSoundPowerMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcSoundPowerMeasure(decimal? netValue)
        {
            return new IfcSoundPowerMeasure(netValue);
        }
        /// <summary>
        /// A null value gives an empty string. A set value uses current-culture formatting, so 0.5
        /// may print as "0,5".
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
