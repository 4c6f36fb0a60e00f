using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Integer
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// A measurement defining the integer number of seconds elapsed since 1st
    /// January 1970 (UTC).
    /// </remarks>
    public struct IfcTimeStamp : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Held as an int, so values stop at 2147483647. A longer time span cannot be held, and the
        /// conversion into this field happens outside this struct.
        /// </summary>
        private int? value;
        public IfcTimeStamp(int? value)
        {
            this.value = value;
        }
        public static implicit operator int?(IfcTimeStamp ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcTimeStamp(int? netValue)
        {
            return new IfcTimeStamp(netValue);
        }
        /// <summary>
        /// A null value yields an empty string. A set value prints as a plain integer.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
