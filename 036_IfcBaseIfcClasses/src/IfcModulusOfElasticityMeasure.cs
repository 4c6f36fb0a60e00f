/*
 * Carries one nullable double as a derived measure. Implicit operators convert both ways, so a
 * plain number such as 210000.0 can be assigned directly.
 */
using System;
using System.Xml.Serialization;

namespace Ifc.Base.IfcClasses
{
    public struct IfcModulusOfElasticityMeasure : IfcDerivedMeasureValue, ISelectBoth, IValueStruct
    {
        private Double? value;

        public IfcModulusOfElasticityMeasure(double? value)
        {
            this.value = value;
        }

        public static implicit operator Double?(IfcModulusOfElasticityMeasure ifcValue)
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

        public static implicit operator IfcModulusOfElasticityMeasure(Double? netValue)
        {
            return new IfcModulusOfElasticityMeasure(netValue);
        }

        /// <summary>
        /// Null formats as an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
