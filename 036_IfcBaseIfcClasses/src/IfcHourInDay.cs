/*
 * Wraps a nullable int with implicit conversions to and from int?. Any integer is accepted, with
 * no range enforced.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcHourInDay : IValueStruct
    {
        private int? value;

        public IfcHourInDay(int? value)
        {
            this.value = value;
        }

        public static implicit operator int?(IfcHourInDay ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// Returns a boxed int, or null when unset.
        /// </summary>
        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcHourInDay(int? netValue)
        {
            return new IfcHourInDay(netValue);
        }

        /// <summary>
        /// An int of 7 becomes "7", and null becomes an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
