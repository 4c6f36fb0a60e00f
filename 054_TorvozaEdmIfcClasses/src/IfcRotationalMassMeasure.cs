using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the rotational mass of a body.
    /// </remarks>
    public struct IfcRotationalMassMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Holds a nullable decimal, and a default struct is null. The value is kept without
        /// rounding or validation.
        /// </summary>
        private decimal? value;
        public IfcRotationalMassMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcRotationalMassMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcRotationalMassMeasure(decimal? netValue)
        {
            return new IfcRotationalMassMeasure(netValue);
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
