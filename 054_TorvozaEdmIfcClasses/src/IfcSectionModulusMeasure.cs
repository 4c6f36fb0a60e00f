using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the section modulus of a body (usually a cross section),
    /// usually about an axis, also called section factor (SI unit m3).
    /// </remarks>
    public struct IfcSectionModulusMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null when unset, and a default instance is null. The value is stored as given, with no
        /// unit conversion.
        /// </summary>
        private decimal? value;
        public IfcSectionModulusMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcSectionModulusMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcSectionModulusMeasure(decimal? netValue)
        {
            return new IfcSectionModulusMeasure(netValue);
        }
        /// <summary>
        /// The current culture decides the decimal separator, so 1.25 may print as "1,25". A null
        /// value gives an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
