/*
 * Keeps an optional double in a separate measure type so values of different measures are distinct
 * types. Implicit Double? conversions keep use simple.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcInductanceMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcInductanceMeasure(double? value)
        {
            this.value = value;
        }

        /// <summary>
        /// Returns null for a default or null-constructed instance.
        /// </summary>
        public static implicit operator Double?(IfcInductanceMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcInductanceMeasure(Double? netValue)
        {
            return new IfcInductanceMeasure(netValue);
        }

        /// <summary>
        /// Empty string when unset.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
