/*
 * Wraps an optional double in its own type so it can be passed as a derived measure, with implicit
 * conversions to and from Double?.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcIsothermalMoistureCapacityMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcIsothermalMoistureCapacityMeasure(double? value)
        {
            this.value = value;
        }

        /// <summary>
        /// Hands back the exact stored value, null included.
        /// </summary>
        public static implicit operator Double?(IfcIsothermalMoistureCapacityMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        /// <summary>
        /// Accepts null. The resulting instance reports null from GetRawValue.
        /// </summary>
        public static implicit operator IfcIsothermalMoistureCapacityMeasure(Double? netValue)
        {
            return new IfcIsothermalMoistureCapacityMeasure(netValue);
        }

        /// <summary>
        /// Culture-formatted number or an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
