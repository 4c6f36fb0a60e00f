using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure with values for thermal transmittance, equal to heat flux density (heat
    /// transfer per unit area) divided by the temperature difference (SI unit W/m2/K).
    /// </remarks>
    public struct IfcThermalTransmittanceMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Holds a nullable decimal, with null meaning unset. The value is stored as given, without
        /// a sign check.
        /// </summary>
        private decimal? value;
        public IfcThermalTransmittanceMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcThermalTransmittanceMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcThermalTransmittanceMeasure(decimal? netValue)
        {
            return new IfcThermalTransmittanceMeasure(netValue);
        }
        /// <summary>
        /// The current culture decides the decimal separator, so 0.28 may print as "0,28". A null
        /// value gives an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
