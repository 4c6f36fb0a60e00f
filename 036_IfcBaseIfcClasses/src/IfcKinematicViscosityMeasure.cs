/*
 * Nullable-double measure struct. A default instance and one built from null behave the same in
 * every member.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcKinematicViscosityMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcKinematicViscosityMeasure(double? value)
        {
            this.value = value;
        }

        public static implicit operator Double?(IfcKinematicViscosityMeasure ifcValue)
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

        public static implicit operator IfcKinematicViscosityMeasure(Double? netValue)
        {
            return new IfcKinematicViscosityMeasure(netValue);
        }

        /// <summary>
        /// For 0.001 the text follows the current culture's decimal separator.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
