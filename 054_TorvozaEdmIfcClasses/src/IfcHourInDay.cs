/*
 * Wraps a nullable int as IfcHourInDay with implicit conversions both ways; the stored hour is not
 * range-checked, so 25 passes through.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    [Serializable]
    public struct IfcHourInDay
    {
        private int? value;
        [BuildGeneratorIgnore]
        public IfcHourInDay(int? value)
        {
            this.value = value;
        }

        public static implicit operator int? (IfcHourInDay ifcValue)
        {
            return ifcValue.value;
        }

        [BuildGeneratorIgnore]
        public static implicit operator IfcHourInDay(int? netValue)
        {
            return new IfcHourInDay(netValue);
        }
        /// <summary>
        /// Null prints as an empty string; otherwise the integer's digits.
        /// </summary>
        [BuildGeneratorIgnore]
        public override String ToString()
        {
            return Convert.ToString(value);
        }
    }
}
