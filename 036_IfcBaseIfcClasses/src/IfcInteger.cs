/*
 * Wraps a nullable int as a simple value type, with implicit conversions to and from int? so
 * literals like 3 can be assigned directly.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcInteger : IfcSimpleValue, ISelectValueType, IValueStruct
    {
        private int? value;

        public IfcInteger(int? value)
        {
            this.value = value;
        }

        public static implicit operator int?(IfcInteger ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// Boxes to int or null.
        /// </summary>
        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcInteger(int? netValue)
        {
            return new IfcInteger(netValue);
        }

        /// <summary>
        /// Null prints as an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
