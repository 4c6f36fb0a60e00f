/*
 * Stores an optional double as a derived measure type and converts implicitly to and from Double?,
 * so it can stand in for a plain nullable number.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcForceMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcForceMeasure(double? value)
        {
            this.value = value;
        }

        /// <summary>
        /// A default instance unwraps to null.
        /// </summary>
        public static implicit operator Double?(IfcForceMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcForceMeasure(Double? netValue)
        {
            return new IfcForceMeasure(netValue);
        }

        /// <summary>
        /// Formats with the current culture. An unset value gives an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
