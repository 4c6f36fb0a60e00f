/*
 * A struct holding one Double? and implementing the derived-measure, select and IValueStruct
 * interfaces. The value passes through every member unchanged.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcIonConcentrationMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcIonConcentrationMeasure(double? value)
        {
            this.value = value;
        }

        public static implicit operator Double?(IfcIonConcentrationMeasure ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// Returns a boxed double or null.
        /// </summary>
        public object GetRawValue()

        {
            return this.value;
        }

        public static implicit operator IfcIonConcentrationMeasure(Double? netValue)
        {
            return new IfcIonConcentrationMeasure(netValue);
        }

        /// <summary>
        /// Uses Convert.ToString, so null gives an empty string instead of an exception.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
