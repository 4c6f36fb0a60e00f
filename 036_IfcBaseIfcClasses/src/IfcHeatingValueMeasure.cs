/*
 * Wraps a nullable double in a distinct struct. The two implicit operators make conversion
 * lossless in both directions.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcHeatingValueMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcHeatingValueMeasure(double? value)
        {
            this.value = value;
        }

        public static implicit operator Double?(IfcHeatingValueMeasure ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// Boxing drops the nullable wrapper: a value of 3.2 comes back as a boxed double, and null
        /// as null.
        /// </summary>
        public object GetRawValue()

        {
            return this.value;
        }

        /// <summary>
        /// Builds a new instance. Nothing is rounded or range-checked.
        /// </summary>
        public static implicit operator IfcHeatingValueMeasure(Double? netValue)
        {
            return new IfcHeatingValueMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
