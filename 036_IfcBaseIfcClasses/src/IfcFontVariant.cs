/*
 * Holds one string behind a typed struct with implicit conversions both ways. Any text, including
 * null or empty, is stored as given without checks.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcFontVariant : IValueStruct
    {
        private string value;

        public IfcFontVariant(String value)
        {
            this.value = value;
        }

        public static implicit operator string(IfcFontVariant ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        /// <summary>
        /// Each conversion creates a new struct around the same string reference.
        /// </summary>
        public static implicit operator IfcFontVariant(String netValue)
        {
            return new IfcFontVariant(netValue);
        }

        /// <summary>
        /// Produces the wrapped text itself rather than the type name.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
