/*
 * Holds one nullable double as a distinct measure type. Implicit conversions to and from Double?
 * let code assign 4.7 or null directly, and a default instance holds null.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcElectricCapacitanceMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcElectricCapacitanceMeasure(double? value)
        {
            this.value = value;
        }

        public static implicit operator Double?(IfcElectricCapacitanceMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcElectricCapacitanceMeasure(Double? netValue)
        {
            return new IfcElectricCapacitanceMeasure(netValue);
        }

        /// <summary>
        /// Convert.ToString receives the value boxed, so null yields an empty string and 4.7 is
        /// formatted with the current culture.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
