/*
 * Wraps an optional double as a distinct measure type. Values pass in and out through implicit
 * Double? conversions, and ToString renders null as an empty string.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcEnergyMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcEnergyMeasure(double? value)
        {
            this.value = value;
        }

        public static implicit operator Double?(IfcEnergyMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        /// <summary>
        /// Null input is accepted and produces an instance whose raw value is null.
        /// </summary>
        public static implicit operator IfcEnergyMeasure(Double? netValue)
        {
            return new IfcEnergyMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
