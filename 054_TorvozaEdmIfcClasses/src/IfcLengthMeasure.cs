/*
 * Types a nullable decimal as IfcLengthMeasure, fitting IfcMeasureValue, ISelectBoth,
 * IfcSizeSelect and ISelectValueType; implicit conversions keep the value, so 2.40m stays 2.40m.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    [Serializable]
    public struct IfcLengthMeasure : IfcMeasureValue, ISelectBoth, IfcSizeSelect, ISelectValueType
    {
        private decimal? value;
        [BuildGeneratorIgnore]
        public IfcLengthMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal? (IfcLengthMeasure ifcValue)
        {
            return ifcValue.value;
        }

        [BuildGeneratorIgnore]
        public static implicit operator IfcLengthMeasure(decimal? netValue)
        {
            return new IfcLengthMeasure(netValue);
        }
        /// <summary>
        /// The number keeps its stored scale and uses the current culture's separator, so 2.40m
        /// prints "2.40" or "2,40"; null gives an empty string.
        /// </summary>
        [BuildGeneratorIgnore]
        public override String ToString()
        {
            return Convert.ToString(value);
        }
    }
}
