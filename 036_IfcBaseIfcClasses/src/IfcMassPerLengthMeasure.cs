/*
 * A derived-measure struct around one optional double. The value is stored and returned without
 * any unit handling or checks.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcMassPerLengthMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcMassPerLengthMeasure(double? value)
        {
            this.value = value;
        }

        /// <summary>
        /// Returns the Double? unchanged.
        /// </summary>
        public static implicit operator Double?(IfcMassPerLengthMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcMassPerLengthMeasure(Double? netValue)
        {
            return new IfcMassPerLengthMeasure(netValue);
        }

        /// <summary>
        /// Culture-formatted text or an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
