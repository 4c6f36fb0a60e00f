/*
 * Wraps a nullable int as IfcInteger, an IfcSimpleValue and ISelectValueType; implicit conversions
 * to and from int? pass the value through, null included.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    [Serializable]
    public struct IfcInteger : IfcSimpleValue, ISelectValueType
    {
        private int? value;
        [BuildGeneratorIgnore]
        public IfcInteger(int? value)
        {
            this.value = value;
        }

        public static implicit operator int? (IfcInteger ifcValue)
        {
            return ifcValue.value;
        }

        [BuildGeneratorIgnore]
        public static implicit operator IfcInteger(int? netValue)
        {
            return new IfcInteger(netValue);
        }
        /// <summary>
        /// Null produces an empty string, and -3 produces "-3" under the current culture.
        /// </summary>
        [BuildGeneratorIgnore]
        public override String ToString()
        {
            return Convert.ToString(value);
        }
    }
}
