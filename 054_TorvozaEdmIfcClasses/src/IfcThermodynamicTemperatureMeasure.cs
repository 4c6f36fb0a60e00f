using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the thermodynamic temperature (SI unit K).
    /// </remarks>
    public struct IfcThermodynamicTemperatureMeasure : IfcMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null when unset. The scale is not checked, so negative values are stored as given, such
        /// as Celsius readings below zero.
        /// </summary>
        private decimal? value;
        public IfcThermodynamicTemperatureMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcThermodynamicTemperatureMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcThermodynamicTemperatureMeasure(decimal? netValue)
        {
            return new IfcThermodynamicTemperatureMeasure(netValue);
        }
        /// <summary>
        /// Output uses the current culture. A null value prints as an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
