/*
 * Types a nullable decimal, not an integer, as IfcCountMeasure for IfcMeasureValue and
 * ISelectBoth; implicit conversions pass it in and back unchanged.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    [Serializable]
    public struct IfcCountMeasure : IfcMeasureValue, ISelectBoth
    {
        private decimal? value;
        [BuildGeneratorIgnore]
        public IfcCountMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal? (IfcCountMeasure ifcValue)
        {
            return ifcValue.value;
        }

        [BuildGeneratorIgnore]
        public static implicit operator IfcCountMeasure(decimal? netValue)
        {
            return new IfcCountMeasure(netValue);
        }
        /// <summary>
        /// So a count of 3m prints "3", and a missing count prints an empty string.
        /// </summary>
        [BuildGeneratorIgnore]
        public override String ToString()
        {
            return Convert.ToString(value);
        }
    }
}
