/*
 * Typed wrapper around a Double? with implicit conversions both ways, so the stored number
 * round-trips without change, null included.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcElectricResistanceMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcElectricResistanceMeasure(double? value)
        {
            this.value = value;
        }

        /// <summary>
        /// Unwrapping a default instance gives null, so callers needing a double must check
        /// HasValue.
        /// </summary>
        public static implicit operator Double?(IfcElectricResistanceMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcElectricResistanceMeasure(Double? netValue)
        {
            return new IfcElectricResistanceMeasure(netValue);
        }

        /// <summary>
        /// Formatting uses the current culture, so 1.5 may appear as "1,5".
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
