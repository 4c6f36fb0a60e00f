using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the number of seconds in the minute.
    /// </remarks>
    public struct IfcSecondInMinute
    {
        /// <summary>
        /// Held as a decimal, so fractional seconds such as 12.5 are kept. No range check is made,
        /// so 60 or more is stored as given.
        /// </summary>
        private decimal? value;
        public IfcSecondInMinute(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcSecondInMinute ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcSecondInMinute(decimal? netValue)
        {
            return new IfcSecondInMinute(netValue);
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
