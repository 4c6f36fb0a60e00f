using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: STRING
    /// Underlying SdaiModelCs type: String
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Base type to define transformations for letters of words in text.
    /// </remarks>
    public struct IfcTextTransformation
    {
        /// <summary>
        /// Null when unset. Any text is stored, because no check on allowed keywords is made here.
        /// </summary>
        private string value;
        public IfcTextTransformation(string value)
        {
            this.value = value;
        }
        public static implicit operator string(IfcTextTransformation ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcTextTransformation(string netValue)
        {
            return new IfcTextTransformation(netValue);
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
