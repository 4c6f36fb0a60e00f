/*
 * Carries one nullable double and exposes it three ways: through the implicit Double? conversion,
 * through GetRawValue as object, and through ToString as text.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcFrequencyMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcFrequencyMeasure(double? value)
        {
            this.value = value;
        }

        public static implicit operator Double?(IfcFrequencyMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        /// <summary>
        /// Example: assigning 50.0 builds an instance whose raw value is the boxed double 50.
        /// </summary>
        public static implicit operator IfcFrequencyMeasure(Double? netValue)
        {
            return new IfcFrequencyMeasure(netValue);
        }

        /// <summary>
        /// Empty string when the value is null.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
