using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure for the description of the vertical support- settlement relationship of
    /// a foundation.
    /// </remarks>
    public struct IfcModulusOfSubgradeReactionMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null stands for unset, and a default struct holds null. The implicit conversions wrap
        /// and unwrap this field directly, with no rounding and no validation.
        /// </summary>
        private decimal? value;
        public IfcModulusOfSubgradeReactionMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcModulusOfSubgradeReactionMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcModulusOfSubgradeReactionMeasure(decimal? netValue)
        {
            return new IfcModulusOfSubgradeReactionMeasure(netValue);
        }
        /// <summary>
        /// The current culture controls the decimal separator in the output. A null value yields an
        /// empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
