/*
 * Carries a nullable double as its own measure type. Its only field is private and is set only in
 * the constructor, so no member changes it afterwards.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcElectricVoltageMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcElectricVoltageMeasure(double? value)
        {
            this.value = value;
        }

        public static implicit operator Double?(IfcElectricVoltageMeasure ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// Exposes the number as object through the IValueStruct member, or null when unset.
        /// </summary>
        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcElectricVoltageMeasure(Double? netValue)
        {
            return new IfcElectricVoltageMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
