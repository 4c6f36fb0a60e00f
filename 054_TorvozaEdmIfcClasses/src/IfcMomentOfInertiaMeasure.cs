using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the moment of inertia of a body (typically a section)
    /// around a neutral axis, usually the x-, y- and z-axis.
    /// </remarks>
    public struct IfcMomentOfInertiaMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Holds the value as a nullable decimal, and a default struct is null. The constructor and
        /// implicit operators neither round nor validate, so any decimal, including a negative one,
        /// is kept.
        /// </summary>
        private decimal? value;
        public IfcMomentOfInertiaMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcMomentOfInertiaMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcMomentOfInertiaMeasure(decimal? netValue)
        {
            return new IfcMomentOfInertiaMeasure(netValue);
        }
        /// <summary>
        /// Uses current-culture formatting. A null value prints as an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
