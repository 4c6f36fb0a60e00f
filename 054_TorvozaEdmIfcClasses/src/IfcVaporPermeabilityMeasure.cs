using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the amount of vapour that diffuses in unit time through unit thickness of materials divided by its water vapour pressure difference.
    /// </remarks>
    public struct IfcVaporPermeabilityMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null when unset, and a default instance is null. Decimal keeps very small values exactly
        /// once they are stored.
        /// </summary>
        private decimal? value;
        public IfcVaporPermeabilityMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcVaporPermeabilityMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcVaporPermeabilityMeasure(decimal? netValue)
        {
            return new IfcVaporPermeabilityMeasure(netValue);
        }
        /// <summary>
        /// The current culture decides the separator in the output. A null value gives an empty
        /// string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
