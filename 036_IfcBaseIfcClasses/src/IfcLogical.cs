/*
 * Wraps a Boolean? so it holds three states (true, false or null), with implicit conversions to
 * and from Boolean?.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcLogical : IfcSimpleValue, ISelectValueType, IValueStruct
    {
        private Boolean? value;

        public IfcLogical(Boolean? value)
        {
            this.value = value;
        }

        public static implicit operator Boolean?(IfcLogical ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// Returns a boxed bool or null.
        /// </summary>
        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcLogical(Boolean? netValue)
        {
            return new IfcLogical(netValue);
        }

        /// <summary>
        /// Produces "True", "False", or an empty string for null.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
