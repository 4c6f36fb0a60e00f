using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure a proportional measure of two numeric values. It might be
    /// seen as the relation of two measured quantities of the same unit.
    /// </remarks>
    public struct IfcRatioMeasure : IfcAppliedValueSelect, IfcMeasureValue, ISelectBoth, IfcSizeSelect, ISelectValueType
    {
        /// <summary>
        /// Null means unset. A ratio such as 0.25 is stored as given, and nothing converts between
        /// fractions and percentages, so 25 and 0.25 are different values here.
        /// </summary>
        private decimal? value;
        public IfcRatioMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcRatioMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcRatioMeasure(decimal? netValue)
        {
            return new IfcRatioMeasure(netValue);
        }
        /// <summary>
        /// A null value prints as an empty string. A set value prints in the current culture's
        /// format.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
