using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the power, a scalar quantity equal to work per unit of time
    /// (SI unit  W).
    /// </remarks>
    public struct IfcPowerMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null when unset, and a default instance is null. The value is stored without a sign or
        /// range check.
        /// </summary>
        private decimal? value;
        public IfcPowerMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcPowerMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcPowerMeasure(decimal? netValue)
        {
            return new IfcPowerMeasure(netValue);
        }
        /// <summary>
        /// A null value prints as an empty string. Other values use current-culture formatting.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
