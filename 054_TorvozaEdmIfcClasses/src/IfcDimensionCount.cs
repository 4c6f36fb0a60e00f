/*
 * Holds a nullable int as IfcDimensionCount; implicit operators convert from and back to int? with
 * no range check on the count.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    [Serializable]
    public struct IfcDimensionCount
    {
        private int? value;
        [BuildGeneratorIgnore]
        public IfcDimensionCount(int? value)
        {
            this.value = value;
        }

        public static implicit operator int? (IfcDimensionCount ifcValue)
        {
            return ifcValue.value;
        }

        [BuildGeneratorIgnore]
        public static implicit operator IfcDimensionCount(int? netValue)
        {
            return new IfcDimensionCount(netValue);
        }
        /// <summary>
        /// For null the result is an empty string; otherwise the integer's digits, e.g. "3".
        /// </summary>
        [BuildGeneratorIgnore]
        public override String ToString()
        {
            return Convert.ToString(value);
        }
    }
}
