using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure with values for coefficient of heat transfer through a material, equal
    /// to heat flux density (heat transfer per unit area) divided by the temperature
    /// gradient (SI unit W/m/K).
    /// </remarks>
    public struct IfcThermalConductivityMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null means unset. No check is made, so zero and negative conductivities are stored as
        /// given.
        /// </summary>
        private decimal? value;
        public IfcThermalConductivityMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcThermalConductivityMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcThermalConductivityMeasure(decimal? netValue)
        {
            return new IfcThermalConductivityMeasure(netValue);
        }
        /// <summary>
        /// Formatting follows the current culture. A null value returns an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
