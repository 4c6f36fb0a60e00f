using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: STRING(255)
    /// Underlying SdaiModelCs type: String
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Text that can be presented directly to a user.
    /// </remarks>
    public struct IfcPresentableText
    {
        /// <summary>
        /// Null means unset, and a default struct is null. The 255-character limit is not enforced
        /// here, so longer strings are stored unchanged.
        /// </summary>
        private string value;
        public IfcPresentableText(string value)
        {
            this.value = value;
        }
        public static implicit operator string(IfcPresentableText ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcPresentableText(string netValue)
        {
            return new IfcPresentableText(netValue);
        }
        /// <summary>
        /// A null value yields an empty string. A set value is returned as the same text.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
