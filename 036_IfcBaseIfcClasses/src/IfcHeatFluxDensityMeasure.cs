/*
 * Typed holder for an optional double, usable wherever its listed interfaces are expected. Passing
 * it as an interface boxes a copy of the struct.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcHeatFluxDensityMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcHeatFluxDensityMeasure(double? value)
        {
            this.value = value;
        }

        /// <summary>
        /// Returns the stored Double? as is, null included.
        /// </summary>
        public static implicit operator Double?(IfcHeatFluxDensityMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcHeatFluxDensityMeasure(Double? netValue)
        {
            return new IfcHeatFluxDensityMeasure(netValue);
        }

        /// <summary>
        /// Current-culture text, or an empty string for null.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
