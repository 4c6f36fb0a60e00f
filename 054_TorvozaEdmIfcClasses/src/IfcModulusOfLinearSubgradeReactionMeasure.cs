using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure for the description of the vertical support-settlement relationship of
    /// a foundation.
    /// </remarks>
    public struct IfcModulusOfLinearSubgradeReactionMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null means the measure is absent, and a default struct starts null. Both implicit
        /// operators pass the value through unchanged, so null survives a round trip from decimal?
        /// and back.
        /// </summary>
        private decimal? value;
        public IfcModulusOfLinearSubgradeReactionMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcModulusOfLinearSubgradeReactionMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcModulusOfLinearSubgradeReactionMeasure(decimal? netValue)
        {
            return new IfcModulusOfLinearSubgradeReactionMeasure(netValue);
        }
        /// <summary>
        /// Formatting follows the current culture, so the text is not stable across machines that
        /// use different decimal separators. A null value gives an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
