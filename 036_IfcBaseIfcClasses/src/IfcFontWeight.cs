/*
 * A string wrapper struct whose implicit operators make it interchangeable with string in
 * assignments. A default instance wraps null.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcFontWeight : IValueStruct
    {
        private string value;

        public IfcFontWeight(String value)
        {
            this.value = value;
        }

        /// <summary>
        /// Gives back exactly the string that was stored, with no trimming or case change.
        /// </summary>
        public static implicit operator string(IfcFontWeight ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcFontWeight(String netValue)
        {
            return new IfcFontWeight(netValue);
        }

        /// <summary>
        /// Passes the stored string through Convert.ToString(string).
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
