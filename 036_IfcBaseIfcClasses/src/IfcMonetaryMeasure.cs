/*
 * Holds an optional double and implements IfcAppliedValueSelect as well as the derived-measure and
 * select interfaces, converting implicitly to and from Double?.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcMonetaryMeasure : IfcAppliedValueSelect, ISelectBoth, IfcDerivedMeasureValue, IValueStruct
    {
        private Double? value;

        public IfcMonetaryMeasure(double? value)
        {
            this.value = value;
        }

        public static implicit operator Double?(IfcMonetaryMeasure ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// Boxed double or null. The number keeps double precision, and no decimal conversion is
        /// made.
        /// </summary>
        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcMonetaryMeasure(Double? netValue)
        {
            return new IfcMonetaryMeasure(netValue);
        }

        /// <summary>
        /// Empty string when unset.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
