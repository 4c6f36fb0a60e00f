/*
 * Wraps a string as IfcDescriptiveMeasure so it fits IfcMeasureValue, ISelectBoth, IfcSizeSelect
 * and ISelectValueType slots; implicit conversions pass the same reference in and out.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    [Serializable]
    public struct IfcDescriptiveMeasure : IfcMeasureValue, ISelectBoth, IfcSizeSelect, ISelectValueType
    {
        private string value;
        [BuildGeneratorIgnore]
        public IfcDescriptiveMeasure(string value)
        {
            this.value = value;
        }

        public static implicit operator string(IfcDescriptiveMeasure ifcValue)
        {
            return ifcValue.value;
        }

        [BuildGeneratorIgnore]
        public static implicit operator IfcDescriptiveMeasure(string netValue)
        {
            return new IfcDescriptiveMeasure(netValue);
        }
        /// <summary>
        /// Convert.ToString on a string returns it as is, so a null value gives null here, not an
        /// empty string.
        /// </summary>
        [BuildGeneratorIgnore]
        public override String ToString()
        {
            return Convert.ToString(value);
        }
    }
}
