using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the thermodynamic temperature difference per length (SI
    /// unit K/m).
    /// </remarks>
    public struct IfcTemperatureGradientMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null means unset, and a default struct is null. No sign check is made, so both negative
        /// and positive gradients are stored as given.
        /// </summary>
        private decimal? value;
        public IfcTemperatureGradientMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcTemperatureGradientMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcTemperatureGradientMeasure(decimal? netValue)
        {
            return new IfcTemperatureGradientMeasure(netValue);
        }
        /// <summary>
        /// A null value prints as an empty string. A set value uses current-culture formatting.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
