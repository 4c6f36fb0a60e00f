/*
 * Holds one optional double as a derived measure type and converts implicitly with Double?, so
 * null marks an absent value throughout.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcMolecularWeightMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcMolecularWeightMeasure(double? value)
        {
            this.value = value;
        }

        public static implicit operator Double?(IfcMolecularWeightMeasure ifcValue)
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

        public static implicit operator IfcMolecularWeightMeasure(Double? netValue)
        {
            return new IfcMolecularWeightMeasure(netValue);
        }

        /// <summary>
        /// For null this returns an empty string rather than throwing.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
