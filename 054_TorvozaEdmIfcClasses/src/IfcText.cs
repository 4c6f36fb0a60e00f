using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: STRING
    /// Underlying SdaiModelCs type: String
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Simple type to represent a string.
    /// </remarks>
    public struct IfcText : IfcMetricValueSelect, ISelectBoth, IfcSimpleValue, ISelectValueType
    {
        /// <summary>
        /// Holds a string of any length, or null when unset, and a default instance is null. An
        /// empty string stays distinct from null in this field.
        /// </summary>
        private string value;
        public IfcText(string value)
        {
            this.value = value;
        }
        public static implicit operator string(IfcText ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcText(string netValue)
        {
            return new IfcText(netValue);
        }
        /// <summary>
        /// A null value returns an empty string. A set value is returned as the same text.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
