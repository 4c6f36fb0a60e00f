using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to determine the roughness of a surface for its specular highlight.
    /// </remarks>
    public struct IfcSpecularRoughness : IfcSpecularHighlightSelect, ISelectValueType
    {
        /// <summary>
        /// Null when unset. No range check is made, so values outside 0 to 1 are stored as given.
        /// </summary>
        private decimal? value;
        public IfcSpecularRoughness(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcSpecularRoughness ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcSpecularRoughness(decimal? netValue)
        {
            return new IfcSpecularRoughness(netValue);
        }
        /// <summary>
        /// The current culture decides the decimal separator. A null value yields an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
