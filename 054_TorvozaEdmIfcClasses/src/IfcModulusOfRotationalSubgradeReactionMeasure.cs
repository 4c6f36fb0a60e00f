using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure for modulus of foundation rotational (surface) reaction, applied in the
    /// description of the rotation-settlement relationship of a foundation.
    /// </remarks>
    public struct IfcModulusOfRotationalSubgradeReactionMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Holds the measure as a nullable decimal, and a default instance is null. No sign or
        /// range check is made, so negative and zero values are stored as given.
        /// </summary>
        private decimal? value;
        public IfcModulusOfRotationalSubgradeReactionMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcModulusOfRotationalSubgradeReactionMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcModulusOfRotationalSubgradeReactionMeasure(decimal? netValue)
        {
            return new IfcModulusOfRotationalSubgradeReactionMeasure(netValue);
        }
        /// <summary>
        /// A null value prints as an empty string. Other values use the current culture, so 1.5 may
        /// appear as "1,5" on some machines.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
