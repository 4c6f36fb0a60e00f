/*
 * Types a nullable int as IfcDaylightSavingHour; the implicit operators store and return it
 * unchanged, and no limit is put on its value.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    [Serializable]
    public struct IfcDaylightSavingHour
    {
        /// <summary>
        /// Null when built from a null int? or via default(IfcDaylightSavingHour).
        /// </summary>
        private int? value;
        [BuildGeneratorIgnore]
        public IfcDaylightSavingHour(int? value)
        {
            this.value = value;
        }

        public static implicit operator int? (IfcDaylightSavingHour ifcValue)
        {
            return ifcValue.value;
        }

        [BuildGeneratorIgnore]
        public static implicit operator IfcDaylightSavingHour(int? netValue)
        {
            return new IfcDaylightSavingHour(netValue);
        }
        /// <summary>
        /// Null yields an empty string; any integer yields its digits, with a minus sign where
        /// negative.
        /// </summary>
        [BuildGeneratorIgnore]
        public override String ToString()
        {
            return Convert.ToString(value);
        }
    }
}
