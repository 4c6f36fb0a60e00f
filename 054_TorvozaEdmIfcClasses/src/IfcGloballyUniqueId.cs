/*
 * Wraps a string as IfcGloballyUniqueId with implicit conversions both ways; the code does no
 * length or character check, so any string is stored as given.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    [Serializable]
    public struct IfcGloballyUniqueId
    {
        private string value;
        [BuildGeneratorIgnore]
        public IfcGloballyUniqueId(string value)
        {
            this.value = value;
        }

        public static implicit operator string(IfcGloballyUniqueId ifcValue)
        {
            return ifcValue.value;
        }

        [BuildGeneratorIgnore]
        public static implicit operator IfcGloballyUniqueId(string netValue)
        {
            return new IfcGloballyUniqueId(netValue);
        }
        /// <summary>
        /// Returns the stored string itself, so a null id yields null rather than an empty string.
        /// </summary>
        [BuildGeneratorIgnore]
        public override String ToString()
        {
            return Convert.ToString(value);
        }
    }
}
