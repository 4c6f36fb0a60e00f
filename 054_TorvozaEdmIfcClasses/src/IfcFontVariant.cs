/*
 * Wraps a string as IfcFontVariant; implicit conversions store and return the same reference, and
 * any text, null included, is accepted.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    [Serializable]
    public struct IfcFontVariant
    {
        private string value;
        [BuildGeneratorIgnore]
        public IfcFontVariant(string value)
        {
            this.value = value;
        }

        public static implicit operator string(IfcFontVariant ifcValue)
        {
            return ifcValue.value;
        }

        [BuildGeneratorIgnore]
        public static implicit operator IfcFontVariant(string netValue)
        {
            return new IfcFontVariant(netValue);
        }
        /// <summary>
        /// Returns the stored string itself, which is null for default(IfcFontVariant).
        /// </summary>
        [BuildGeneratorIgnore]
        public override String ToString()
        {
            return Convert.ToString(value);
        }
    }
}
