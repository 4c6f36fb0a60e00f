/*
 * Wraps a string as its own type with implicit conversions to and from string. The text is stored
 * exactly as given, with no format or length handling.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcGloballyUniqueId : IValueStruct
    {
        private string value;

        public IfcGloballyUniqueId(String value)
        {
            this.value = value;
        }

        public static implicit operator string(IfcGloballyUniqueId ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// Null when unset, otherwise the same string instance.
        /// </summary>
        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcGloballyUniqueId(String netValue)
        {
            return new IfcGloballyUniqueId(netValue);
        }

        /// <summary>
        /// Returns the stored text unchanged.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
