using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure with values for thermal resistance, equal to the temperature
    /// difference divided by the heat flux.
    /// </remarks>
    public struct IfcThermalResistanceMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null means unset, and a default instance is null. The value is stored without any range
        /// check.
        /// </summary>
        private decimal? value;
        public IfcThermalResistanceMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcThermalResistanceMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcThermalResistanceMeasure(decimal? netValue)
        {
            return new IfcThermalResistanceMeasure(netValue);
        }
        /// <summary>
        /// A null value yields an empty string. Other values use current-culture formatting.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
