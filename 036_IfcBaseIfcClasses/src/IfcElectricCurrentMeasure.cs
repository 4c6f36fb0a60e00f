/*
 * Stores an optional double as a measure typed under IfcMeasureValue, not the derived-measure
 * interface. Both implicit operators pass the value through unchanged.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcElectricCurrentMeasure : IfcMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcElectricCurrentMeasure(double? value)
        {
            this.value = value;
        }

        public static implicit operator Double?(IfcElectricCurrentMeasure ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// Returns null when unset, otherwise the number boxed as double.
        /// </summary>
        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcElectricCurrentMeasure(Double? netValue)
        {
            return new IfcElectricCurrentMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
