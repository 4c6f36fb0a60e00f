using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to represent a numeric value within the range of REAL.
    /// </remarks>
    public struct IfcNumericMeasure : IfcMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null means unset, and a default struct holds null. The value is a decimal, so its range
        /// is that of decimal rather than of a floating-point real.
        /// </summary>
        private decimal? value;
        public IfcNumericMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcNumericMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcNumericMeasure(decimal? netValue)
        {
            return new IfcNumericMeasure(netValue);
        }
        /// <summary>
        /// Formatting follows the current culture. A null value returns an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
