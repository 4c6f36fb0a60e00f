/*
 * Wraps a nullable double under IfcMeasureValue, ISelectBoth and IValueStruct, with implicit
 * conversions to and from Double?.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcMassMeasure : IfcMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcMassMeasure(double? value)
        {
            this.value = value;
        }

        public static implicit operator Double?(IfcMassMeasure ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// Boxed double when set, null otherwise.
        /// </summary>
        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcMassMeasure(Double? netValue)
        {
            return new IfcMassMeasure(netValue);
        }

        /// <summary>
        /// Null renders as an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
