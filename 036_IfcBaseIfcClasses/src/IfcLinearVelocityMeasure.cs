/*
 * Typed wrapper for an optional double, convertible implicitly to and from Double? and passable as
 * a derived measure or select value.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcLinearVelocityMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcLinearVelocityMeasure(double? value)
        {
            this.value = value;
        }

        /// <summary>
        /// Gives null for a default instance.
        /// </summary>
        public static implicit operator Double?(IfcLinearVelocityMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcLinearVelocityMeasure(Double? netValue)
        {
            return new IfcLinearVelocityMeasure(netValue);
        }

        /// <summary>
        /// Empty string when unset, culture-formatted number otherwise.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
