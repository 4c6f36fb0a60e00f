/*
 * Wraps a nullable double so it can be passed wherever the listed measure and select interfaces
 * are expected, and converts implicitly back and forth with Double?.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcElectricChargeMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcElectricChargeMeasure(double? value)
        {
            this.value = value;
        }

        public static implicit operator Double?(IfcElectricChargeMeasure ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// Boxing a set Double? yields a boxed double, not a nullable. An unset one yields null.
        /// </summary>
        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcElectricChargeMeasure(Double? netValue)
        {
            return new IfcElectricChargeMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
