/*
 * Wraps a string as IfcLabel so it can fill IfcConditionCriterionSelect, ISelectBoth,
 * IfcSimpleValue and ISelectValueType slots; implicit conversions pass the same reference in and
 * out.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    [Serializable]
    public struct IfcLabel : IfcConditionCriterionSelect, ISelectBoth, IfcSimpleValue, ISelectValueType
    {
        /// <summary>
        /// Accepts any text, including null, as nothing in this struct checks it.
        /// </summary>
        private string value;
        [BuildGeneratorIgnore]
        public IfcLabel(string value)
        {
            this.value = value;
        }

        public static implicit operator string(IfcLabel ifcValue)
        {
            return ifcValue.value;
        }

        [BuildGeneratorIgnore]
        public static implicit operator IfcLabel(string netValue)
        {
            return new IfcLabel(netValue);
        }
        /// <summary>
        /// Returns the stored string itself, so a null label gives null.
        /// </summary>
        [BuildGeneratorIgnore]
        public override String ToString()
        {
            return Convert.ToString(value);
        }
    }
}
