/*
 * Wraps a nullable int as IfcDayInMonthNumber with implicit conversions both ways; the code
 * applies no range check, so 0 or 40 is stored as given.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    [Serializable]
    public struct IfcDayInMonthNumber
    {
        private int? value;
        [BuildGeneratorIgnore]
        public IfcDayInMonthNumber(int? value)
        {
            this.value = value;
        }

        public static implicit operator int? (IfcDayInMonthNumber ifcValue)
        {
            return ifcValue.value;
        }

        [BuildGeneratorIgnore]
        public static implicit operator IfcDayInMonthNumber(int? netValue)
        {
            return new IfcDayInMonthNumber(netValue);
        }
        /// <summary>
        /// An unset value prints as an empty string, a set one as its digits.
        /// </summary>
        [BuildGeneratorIgnore]
        public override String ToString()
        {
            return Convert.ToString(value);
        }
    }
}
