/*
 * A nullable-double measure struct whose members only store, unwrap, box or format the value. No
 * arithmetic or validation happens in them.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcMoistureDiffusivityMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcMoistureDiffusivityMeasure(double? value)
        {
            this.value = value;
        }

        /// <summary>
        /// Null stays null on the way out.
        /// </summary>
        public static implicit operator Double?(IfcMoistureDiffusivityMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcMoistureDiffusivityMeasure(Double? netValue)
        {
            return new IfcMoistureDiffusivityMeasure(netValue);
        }

        /// <summary>
        /// Culture-dependent text, or an empty string for null.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
