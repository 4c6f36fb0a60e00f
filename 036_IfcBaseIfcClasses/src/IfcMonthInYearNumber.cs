/*
 * Wraps a nullable int with implicit conversions to and from int?. Any integer, including 0 or 13,
 * is stored as given because no range is enforced.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcMonthInYearNumber : IValueStruct
    {
        private int? value;

        public IfcMonthInYearNumber(int? value)
        {
            this.value = value;
        }

        public static implicit operator int?(IfcMonthInYearNumber ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// Boxed int, or null.
        /// </summary>
        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcMonthInYearNumber(int? netValue)
        {
            return new IfcMonthInYearNumber(netValue);
        }

        /// <summary>
        /// 5 gives "5", and null gives an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
