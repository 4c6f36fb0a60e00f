/*
 * Wraps a Double? as a derived measure. Two such structs of different types cannot be assigned to
 * each other directly, because C# will not chain the two user-defined conversions through Double?.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcModulusOfSubgradeReactionMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcModulusOfSubgradeReactionMeasure(double? value)
        {
            this.value = value;
        }

        public static implicit operator Double?(IfcModulusOfSubgradeReactionMeasure ifcValue)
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

        public static implicit operator IfcModulusOfSubgradeReactionMeasure(Double? netValue)
        {
            return new IfcModulusOfSubgradeReactionMeasure(netValue);
        }

        /// <summary>
        /// Empty when unset.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
