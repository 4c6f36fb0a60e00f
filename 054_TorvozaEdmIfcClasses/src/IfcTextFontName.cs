using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: STRING(255)
    /// Underlying SdaiModelCs type: String
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Base type to indicate the name of the native font typeface used to display the
    /// text.
    /// </remarks>
    public struct IfcTextFontName
    {
        /// <summary>
        /// Null means unset. The 255-character limit is not enforced, and the font name is stored
        /// without checking that such a font exists.
        /// </summary>
        private string value;
        public IfcTextFontName(string value)
        {
            this.value = value;
        }
        public static implicit operator string(IfcTextFontName ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcTextFontName(string netValue)
        {
            return new IfcTextFontName(netValue);
        }
        /// <summary>
        /// A null value returns an empty string. Otherwise the stored font name is returned.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
