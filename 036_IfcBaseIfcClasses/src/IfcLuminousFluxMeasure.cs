/*
 * Holds a nullable double behind a derived-measure type. Callers convert with the implicit
 * operators instead of reading a property.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcLuminousFluxMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcLuminousFluxMeasure(double? value)
        {
            this.value = value;
        }

        public static implicit operator Double?(IfcLuminousFluxMeasure ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// Null or a boxed double.
        /// </summary>
        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcLuminousFluxMeasure(Double? netValue)
        {
            return new IfcLuminousFluxMeasure(netValue);
        }

        /// <summary>
        /// An unset value prints as an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
