using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: STRING(255)
    /// Underlying SdaiModelCs type: String
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Base type of the alignment of lines of text.
    /// </remarks>
    public struct IfcTextAlignment
    {
        /// <summary>
        /// Null means unset. The 255-character limit and the set of allowed words are not checked
        /// here, so any text is stored.
        /// </summary>
        private string value;
        public IfcTextAlignment(string value)
        {
            this.value = value;
        }
        public static implicit operator string(IfcTextAlignment ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcTextAlignment(string netValue)
        {
            return new IfcTextAlignment(netValue);
        }
        /// <summary>
        /// A null value yields an empty string. Otherwise the stored text is returned unchanged.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
