/*
 * Types a string as IfcFontStyle with implicit conversions both ways; the same reference is stored
 * and returned, and its content is not checked.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    [Serializable]
    public struct IfcFontStyle
    {
        private string value;
        [BuildGeneratorIgnore]
        public IfcFontStyle(string value)
        {
            this.value = value;
        }

        public static implicit operator string(IfcFontStyle ifcValue)
        {
            return ifcValue.value;
        }

        [BuildGeneratorIgnore]
        public static implicit operator IfcFontStyle(string netValue)
        {
            return new IfcFontStyle(netValue);
        }
        /// <summary>
        /// Convert.ToString on a string returns that string, so a null value comes back as null.
        /// </summary>
        [BuildGeneratorIgnore]
        public override String ToString()
        {
            return Convert.ToString(value);
        }
    }
}
