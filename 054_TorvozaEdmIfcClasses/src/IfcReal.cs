using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Simple type to represent an element of the data type REAL.
    /// </remarks>
    public struct IfcReal : IfcSimpleValue, ISelectValueType
    {
        /// <summary>
        /// Stored as a decimal, not a double, so very large or very small reals can exceed
        /// decimal's range before they reach this field. Null means unset.
        /// </summary>
        private decimal? value;
        public IfcReal(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcReal ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcReal(decimal? netValue)
        {
            return new IfcReal(netValue);
        }
        /// <summary>
        /// Uses current-culture formatting. A null value gives an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
