/*
 * Holds a nullable bool as IfcLogical, an IfcSimpleValue and ISelectValueType, so a value is true,
 * false or null; implicit conversions pass it through unchanged.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    [Serializable]
    public struct IfcLogical : IfcSimpleValue, ISelectValueType
    {
        /// <summary>
        /// Null is kept as its own state and is not turned into false on conversion.
        /// </summary>
        private bool? value;
        [BuildGeneratorIgnore]
        public IfcLogical(bool? value)
        {
            this.value = value;
        }

        public static implicit operator bool? (IfcLogical ifcValue)
        {
            return ifcValue.value;
        }

        [BuildGeneratorIgnore]
        public static implicit operator IfcLogical(bool? netValue)
        {
            return new IfcLogical(netValue);
        }
        /// <summary>
        /// Prints "True" or "False", and an empty string when null.
        /// </summary>
        [BuildGeneratorIgnore]
        public override String ToString()
        {
            return Convert.ToString(value);
        }
    }
}
