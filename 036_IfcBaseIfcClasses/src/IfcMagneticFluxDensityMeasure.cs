/*
 * A value struct carrying one optional double, passable as a derived measure or select value and
 * convertible implicitly to and from Double?.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcMagneticFluxDensityMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcMagneticFluxDensityMeasure(double? value)
        {
            this.value = value;
        }

        /// <summary>
        /// Unwraps to the stored Double?, and null stays null.
        /// </summary>
        public static implicit operator Double?(IfcMagneticFluxDensityMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcMagneticFluxDensityMeasure(Double? netValue)
        {
            return new IfcMagneticFluxDensityMeasure(netValue);
        }

        /// <summary>
        /// Follows the current culture, so 0.5 can print as "0,5".
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
