/*
 * Holds a nullable double as a distinct measure type, converting implicitly to and from Double?
 * and exposing the value as object through GetRawValue.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcModulusOfRotationalSubgradeReactionMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcModulusOfRotationalSubgradeReactionMeasure(double? value)
        {
            this.value = value;
        }

        /// <summary>
        /// Passes the stored value out unchanged.
        /// </summary>
        public static implicit operator Double?(IfcModulusOfRotationalSubgradeReactionMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()

        {
            return this.value;
        }

        /// <summary>
        /// A double like 4.0 widens to Double? and is wrapped.
        /// </summary>
        public static implicit operator IfcModulusOfRotationalSubgradeReactionMeasure(Double? netValue)
        {
            return new IfcModulusOfRotationalSubgradeReactionMeasure(netValue);
        }

        /// <summary>
        /// Null gives an empty string. Other values follow the current culture.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
