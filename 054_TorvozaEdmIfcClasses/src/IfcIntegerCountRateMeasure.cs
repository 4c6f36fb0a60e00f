/*
 * Types a nullable int, rather than a decimal, as IfcIntegerCountRateMeasure for
 * IfcDerivedMeasureValue and ISelectBoth; implicit conversions to and from int? keep the value.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    [Serializable]
    public struct IfcIntegerCountRateMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Only whole numbers fit here, so callers pass int? rather than decimal?.
        /// </summary>
        private int? value;
        [BuildGeneratorIgnore]
        public IfcIntegerCountRateMeasure(int? value)
        {
            this.value = value;
        }

        public static implicit operator int? (IfcIntegerCountRateMeasure ifcValue)
        {
            return ifcValue.value;
        }

        [BuildGeneratorIgnore]
        public static implicit operator IfcIntegerCountRateMeasure(int? netValue)
        {
            return new IfcIntegerCountRateMeasure(netValue);
        }
        /// <summary>
        /// For null the result is an empty string; otherwise the integer's digits.
        /// </summary>
        [BuildGeneratorIgnore]
        public override String ToString()
        {
            return Convert.ToString(value);
        }
    }
}
