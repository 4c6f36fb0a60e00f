/*
 * Nullable-double wrapper: the constructor and the implicit operator store the given value, and
 * the other members only read it.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcIlluminanceMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcIlluminanceMeasure(double? value)
        {
            this.value = value;
        }

        public static implicit operator Double?(IfcIlluminanceMeasure ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// The raw value is either null or a boxed double, never a boxed Double?.
        /// </summary>
        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcIlluminanceMeasure(Double? netValue)
        {
            return new IfcIlluminanceMeasure(netValue);
        }

        /// <summary>
        /// Null renders as an empty string. Numbers use the current culture.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
