using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: STRING
    /// Underlying SdaiModelCs type: String
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Base type of standard lines added to text to indicate special meaning.
    /// </remarks>
    public struct IfcTextDecoration
    {
        /// <summary>
        /// Null when unset. Any text is accepted, because no keyword list is checked here.
        /// </summary>
        private string value;
        public IfcTextDecoration(string value)
        {
            this.value = value;
        }
        public static implicit operator string(IfcTextDecoration ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcTextDecoration(string netValue)
        {
            return new IfcTextDecoration(netValue);
        }
        /// <summary>
        /// A null value prints as an empty string, and any other value comes back as the stored
        /// text.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
