/*
 * Holds one string as a distinct struct that also implements IfcSimpleValue and ISelectValueType,
 * converting implicitly to and from string.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcIdentifier : IfcSimpleValue, ISelectValueType, IValueStruct
    {
        private string value;

        public IfcIdentifier(String value)
        {
            this.value = value;
        }

        /// <summary>
        /// Returns the stored reference. A default instance yields null.
        /// </summary>
        public static implicit operator string(IfcIdentifier ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcIdentifier(String netValue)
        {
            return new IfcIdentifier(netValue);
        }

        /// <summary>
        /// Gives the text itself.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
