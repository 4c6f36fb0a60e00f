/*
 * Wraps a nullable int with implicit conversions to and from int?. It implements only IValueStruct
 * and stores any integer given, with no range check.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcMinuteInHour : IValueStruct
    {
        private int? value;

        public IfcMinuteInHour(int? value)
        {
            this.value = value;
        }

        public static implicit operator int?(IfcMinuteInHour ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// A boxed int, or null when unset.
        /// </summary>
        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcMinuteInHour(int? netValue)
        {
            return new IfcMinuteInHour(netValue);
        }

        /// <summary>
        /// Empty string for null, and 30 gives "30".
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
