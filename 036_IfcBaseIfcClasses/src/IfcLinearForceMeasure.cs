/*
 * A derived measure holding one nullable double. Values enter through the constructor or the
 * implicit conversion and leave through the three read members.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcLinearForceMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcLinearForceMeasure(double? value)
        {
            this.value = value;
        }

        public static implicit operator Double?(IfcLinearForceMeasure ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// Returns null or a boxed double.
        /// </summary>
        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcLinearForceMeasure(Double? netValue)
        {
            return new IfcLinearForceMeasure(netValue);
        }

        /// <summary>
        /// 2.5 prints according to the current culture, and null prints as empty.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
