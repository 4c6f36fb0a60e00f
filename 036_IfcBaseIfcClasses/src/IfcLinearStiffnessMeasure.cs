/*
 * Nullable-double measure struct. The stored value is never validated, so negative, zero, NaN or
 * infinite numbers are kept as given.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcLinearStiffnessMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcLinearStiffnessMeasure(double? value)
        {
            this.value = value;
        }

        public static implicit operator Double?(IfcLinearStiffnessMeasure ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// Boxed double when set, null otherwise.
        /// </summary>
        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcLinearStiffnessMeasure(Double? netValue)
        {
            return new IfcLinearStiffnessMeasure(netValue);
        }

        /// <summary>
        /// NaN and infinities are formatted using the current culture's symbols.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
