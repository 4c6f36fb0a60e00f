/*
 * Stores its measure as a nullable int rather than a double, so fractional rates cannot be held.
 * Conversions go to and from int?.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcIntegerCountRateMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private int? value;

        public IfcIntegerCountRateMeasure(int? value)
        {
            this.value = value;
        }

        /// <summary>
        /// Returns the stored int?, or null when unset.
        /// </summary>
        public static implicit operator int?(IfcIntegerCountRateMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcIntegerCountRateMeasure(int? netValue)
        {
            return new IfcIntegerCountRateMeasure(netValue);
        }

        /// <summary>
        /// Example: 12 gives "12".
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
