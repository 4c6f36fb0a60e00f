/*
 * Wraps a nullable bool as IfcBoolean, an IfcSimpleValue and ISelectValueType; implicit
 * conversions to and from bool? pass the value through, so a null is kept as null.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    [Serializable]
    public struct IfcBoolean : IfcSimpleValue, ISelectValueType
    {
        private bool? value;
        [BuildGeneratorIgnore]
        public IfcBoolean(bool? value)
        {
            this.value = value;
        }

        public static implicit operator bool? (IfcBoolean ifcValue)
        {
            return ifcValue.value;
        }

        [BuildGeneratorIgnore]
        public static implicit operator IfcBoolean(bool? netValue)
        {
            return new IfcBoolean(netValue);
        }
        /// <summary>
        /// Produces "True" or "False" for a set value and an empty string when the value is null.
        /// </summary>
        [BuildGeneratorIgnore]
        public override String ToString()
        {
            return Convert.ToString(value);
        }
    }
}
