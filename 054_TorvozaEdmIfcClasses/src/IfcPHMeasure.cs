using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the hydrogen ion concentration on a logarithmic scale
    /// (unitless).
    /// </remarks>
    public struct IfcPHMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null when unset. No check keeps the value within any scale, so negative values and
        /// values above 14 are stored as given.
        /// </summary>
        private decimal? value;
        public IfcPHMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcPHMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcPHMeasure(decimal? netValue)
        {
            return new IfcPHMeasure(netValue);
        }
        /// <summary>
        /// The current culture decides the decimal separator in the output. A null value gives an
        /// empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
