/*
 * Wraps a Double? as its own measure type. Because it is a struct, copies are independent and a
 * default instance holds null.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcMagneticFluxMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcMagneticFluxMeasure(double? value)
        {
            this.value = value;
        }

        public static implicit operator Double?(IfcMagneticFluxMeasure ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// Returns null or a boxed double.
        /// </summary>
        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcMagneticFluxMeasure(Double? netValue)
        {
            return new IfcMagneticFluxMeasure(netValue);
        }

        /// <summary>
        /// Empty string for null.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
