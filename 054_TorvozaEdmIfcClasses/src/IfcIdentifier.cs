/*
 * Types a string as IfcIdentifier, an IfcSimpleValue and ISelectValueType; implicit conversions
 * store and return the same reference, null included.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    [Serializable]
    public struct IfcIdentifier : IfcSimpleValue, ISelectValueType
    {
        /// <summary>
        /// The content is not checked, so any text is accepted.
        /// </summary>
        private string value;
        [BuildGeneratorIgnore]
        public IfcIdentifier(string value)
        {
            this.value = value;
        }

        public static implicit operator string(IfcIdentifier ifcValue)
        {
            return ifcValue.value;
        }

        [BuildGeneratorIgnore]
        public static implicit operator IfcIdentifier(string netValue)
        {
            return new IfcIdentifier(netValue);
        }
        /// <summary>
        /// Convert.ToString returns the string itself, so null comes back as null.
        /// </summary>
        [BuildGeneratorIgnore]
        public override String ToString()
        {
            return Convert.ToString(value);
        }
    }
}
