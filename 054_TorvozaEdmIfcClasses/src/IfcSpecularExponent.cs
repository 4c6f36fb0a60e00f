using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure for the specular exponent of a surface's specular highlight.
    /// </remarks>
    public struct IfcSpecularExponent : IfcSpecularHighlightSelect, ISelectValueType
    {
        /// <summary>
        /// Null means unset, and a default instance is null. The exponent is stored without any
        /// range check.
        /// </summary>
        private decimal? value;
        public IfcSpecularExponent(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcSpecularExponent ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcSpecularExponent(decimal? netValue)
        {
            return new IfcSpecularExponent(netValue);
        }
        /// <summary>
        /// Formatting follows the current culture. A null value prints as an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
