/*
 * Wraps an optional double in its own struct and implements the derived-measure and select
 * interfaces. No member changes the stored value after construction.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcModulusOfLinearSubgradeReactionMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcModulusOfLinearSubgradeReactionMeasure(double? value)
        {
            this.value = value;
        }

        /// <summary>
        /// Unwraps to null for a default instance.
        /// </summary>
        public static implicit operator Double?(IfcModulusOfLinearSubgradeReactionMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        /// <summary>
        /// Builds a new struct around the given Double?, with null allowed.
        /// </summary>
        public static implicit operator IfcModulusOfLinearSubgradeReactionMeasure(Double? netValue)
        {
            return new IfcModulusOfLinearSubgradeReactionMeasure(netValue);
        }

        /// <summary>
        /// Current-culture text or empty.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
