/*
 * Nullable-double wrapper with implicit conversions both ways. Every member reads or writes the
 * single private field.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcMassDensityMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcMassDensityMeasure(double? value)
        {
            this.value = value;
        }

        public static implicit operator Double?(IfcMassDensityMeasure ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// When a value is present, boxing yields a double, not a Double?.
        /// </summary>
        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcMassDensityMeasure(Double? netValue)
        {
            return new IfcMassDensityMeasure(netValue);
        }

        /// <summary>
        /// Current-culture number, or empty if unset.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
