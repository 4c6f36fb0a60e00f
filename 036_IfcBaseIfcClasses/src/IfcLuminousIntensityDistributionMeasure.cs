/*
 * Wraps an optional double as a derived measure, converting implicitly in both directions so
 * stored numbers and null round-trip exactly.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcLuminousIntensityDistributionMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcLuminousIntensityDistributionMeasure(double? value)
        {
            this.value = value;
        }

        /// <summary>
        /// Returns the field as is.
        /// </summary>
        public static implicit operator Double?(IfcLuminousIntensityDistributionMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        /// <summary>
        /// Wraps whatever Double? is given, null included, without checks.
        /// </summary>
        public static implicit operator IfcLuminousIntensityDistributionMeasure(Double? netValue)
        {
            return new IfcLuminousIntensityDistributionMeasure(netValue);
        }

        /// <summary>
        /// Culture-formatted, or empty for null.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
