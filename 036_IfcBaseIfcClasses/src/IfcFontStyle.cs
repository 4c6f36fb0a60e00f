/*
 * Wraps a single string as a distinct type that converts implicitly to and from string. It
 * implements only IValueStruct, not the measure or select interfaces.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcFontStyle : IValueStruct
    {
        private string value;

        public IfcFontStyle(String value)
        {
            this.value = value;
        }

        public static implicit operator string(IfcFontStyle ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// Returns the stored string reference as object, or null when unset.
        /// </summary>
        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcFontStyle(String netValue)
        {
            return new IfcFontStyle(netValue);
        }

        /// <summary>
        /// Convert.ToString(string) hands back the same string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
