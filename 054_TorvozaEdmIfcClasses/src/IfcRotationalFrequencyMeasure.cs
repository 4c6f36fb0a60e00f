using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the number of rotations made by a body per unit of time.
    /// (SI unit  1/s).
    /// </remarks>
    public struct IfcRotationalFrequencyMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null when unset, and a default instance is null. No check is made, so zero and negative
        /// values are stored as given.
        /// </summary>
        private decimal? value;
        public IfcRotationalFrequencyMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcRotationalFrequencyMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcRotationalFrequencyMeasure(decimal? netValue)
        {
            return new IfcRotationalFrequencyMeasure(netValue);
        }
        /// <summary>
        /// The current culture controls the separator in the output. A null value returns an empty
        /// string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
