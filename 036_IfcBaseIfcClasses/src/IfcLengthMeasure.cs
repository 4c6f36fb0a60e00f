/*
 * Holds an optional double and implements IfcMeasureValue, IfcSizeSelect and the select
 * interfaces, so the same number can be passed as a measure or a size select.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcLengthMeasure : IfcMeasureValue, ISelectBoth, IfcSizeSelect, ISelectValueType, IValueStruct
    {
        private Double? value;

        public IfcLengthMeasure(double? value)
        {
            this.value = value;
        }

        /// <summary>
        /// Unwraps to the stored Double?, or null when unset.
        /// </summary>
        public static implicit operator Double?(IfcLengthMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcLengthMeasure(Double? netValue)
        {
            return new IfcLengthMeasure(netValue);
        }

        /// <summary>
        /// Empty string for null, otherwise current-culture text.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
