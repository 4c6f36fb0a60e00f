/*
 * Wraps a Double? as a derived measure with implicit conversions both ways. ToString and
 * GetRawValue read the same field.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcLinearMomentMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcLinearMomentMeasure(double? value)
        {
            this.value = value;
        }

        /// <summary>
        /// Null passes out unchanged.
        /// </summary>
        public static implicit operator Double?(IfcLinearMomentMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        /// <summary>
        /// A double argument such as 10.0 widens to Double? before this operator runs.
        /// </summary>
        public static implicit operator IfcLinearMomentMeasure(Double? netValue)
        {
            return new IfcLinearMomentMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
