/*
 * Holds one string and implements five interfaces, so an instance can be passed as a
 * condition-criterion select, a simple value or a value-type select. Implicit conversions link it
 * to string.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcLabel : IfcConditionCriterionSelect, ISelectBoth, IfcSimpleValue, ISelectValueType, IValueStruct
    {
        private string value;

        public IfcLabel(String value)
        {
            this.value = value;
        }

        public static implicit operator string(IfcLabel ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// Null when unset, otherwise the stored string.
        /// </summary>
        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcLabel(String netValue)
        {
            return new IfcLabel(netValue);
        }

        /// <summary>
        /// Returns the text unchanged.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
