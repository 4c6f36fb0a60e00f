using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Integer
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the number of months in the year. It is an integer value
    /// between 1 and 12.
    /// </remarks>
    public struct IfcMonthInYearNumber
    {
        /// <summary>
        /// Null when unset. Any int is stored as given, so 0 or 13 is accepted here even though
        /// months run from 1 to 12.
        /// </summary>
        private int? value;
        public IfcMonthInYearNumber(int? value)
        {
            this.value = value;
        }
        public static implicit operator int?(IfcMonthInYearNumber ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcMonthInYearNumber(int? netValue)
        {
            return new IfcMonthInYearNumber(netValue);
        }
        /// <summary>
        /// A null value prints as an empty string. A set month prints as a plain integer, such as
        /// "7".
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
