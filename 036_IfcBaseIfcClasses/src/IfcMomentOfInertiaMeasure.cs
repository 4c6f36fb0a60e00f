/*
 * Wraps a nullable double in a typed struct that can be passed as a derived measure or select
 * value. A default instance carries null.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcMomentOfInertiaMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcMomentOfInertiaMeasure(double? value)
        {
            this.value = value;
        }

        /// <summary>
        /// Returns the stored Double? directly.
        /// </summary>
        public static implicit operator Double?(IfcMomentOfInertiaMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcMomentOfInertiaMeasure(Double? netValue)
        {
            return new IfcMomentOfInertiaMeasure(netValue);
        }

        /// <summary>
        /// Uses the current culture for numbers, and an empty string for null.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
