/*
 * Holds an optional double as a derived measure. Reading it back goes through the implicit Double?
 * conversion, GetRawValue or ToString.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcMassFlowRateMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcMassFlowRateMeasure(double? value)
        {
            this.value = value;
        }

        /// <summary>
        /// Null when the instance was never given a value.
        /// </summary>
        public static implicit operator Double?(IfcMassFlowRateMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        /// <summary>
        /// Example: assigning 1.2 wraps it unchanged, and assigning null gives an unset instance.
        /// </summary>
        public static implicit operator IfcMassFlowRateMeasure(Double? netValue)
        {
            return new IfcMassFlowRateMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
