using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure with values for coefficient of linear expansion, equal to strain
    /// (relative change in length) per temperature (SI unit 1/K).
    /// </remarks>
    public struct IfcThermalExpansionCoefficientMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null when unset. Decimal keeps small coefficients such as 0.000012 exactly, so they are
        /// stored without loss.
        /// </summary>
        private decimal? value;
        public IfcThermalExpansionCoefficientMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcThermalExpansionCoefficientMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcThermalExpansionCoefficientMeasure(decimal? netValue)
        {
            return new IfcThermalExpansionCoefficientMeasure(netValue);
        }
        /// <summary>
        /// The current culture sets the decimal separator. A null value prints as an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
