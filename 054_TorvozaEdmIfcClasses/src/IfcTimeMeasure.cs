using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure a period of time. (SI units s).
    /// </remarks>
    public struct IfcTimeMeasure : IfcMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null means unset, and a default struct is null. Fractional seconds are kept; for
        /// example, 1.5 is stored as given.
        /// </summary>
        private decimal? value;
        public IfcTimeMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcTimeMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcTimeMeasure(decimal? netValue)
        {
            return new IfcTimeMeasure(netValue);
        }
        /// <summary>
        /// A null value returns an empty string. A set value uses current-culture formatting.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
