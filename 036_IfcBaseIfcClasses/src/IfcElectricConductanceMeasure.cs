/*
 * A value type carrying one optional double. The constructor and the implicit operator from
 * Double? are the only places the field is set.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcElectricConductanceMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcElectricConductanceMeasure(double? value)
        {
            this.value = value;
        }

        public static implicit operator Double?(IfcElectricConductanceMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        /// <summary>
        /// A plain double also works here: 0.25 widens to Double? first, then this operator builds
        /// the struct.
        /// </summary>
        public static implicit operator IfcElectricConductanceMeasure(Double? netValue)
        {
            return new IfcElectricConductanceMeasure(netValue);
        }

        /// <summary>
        /// Returns an empty string when no value is set.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
