/*
 * Holds a nullable double and implements IfcMeasureValue instead of the derived-measure interface,
 * plus ISelectBoth and IValueStruct.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcLuminousIntensityMeasure : IfcMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcLuminousIntensityMeasure(double? value)
        {
            this.value = value;
        }

        public static implicit operator Double?(IfcLuminousIntensityMeasure ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// A set value comes back as a boxed double, an unset one as null.
        /// </summary>
        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcLuminousIntensityMeasure(Double? netValue)
        {
            return new IfcLuminousIntensityMeasure(netValue);
        }

        /// <summary>
        /// Empty text when no value is stored.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
