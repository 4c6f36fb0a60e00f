/*
 * Wraps a nullable decimal as IfcLuminousIntensityDistributionMeasure, an IfcDerivedMeasureValue
 * and ISelectBoth; implicit operators let decimal? and the struct replace each other with the
 * number preserved.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    [Serializable]
    public struct IfcLuminousIntensityDistributionMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// No range or sign check is made, so any decimal is stored as given.
        /// </summary>
        private decimal? value;
        [BuildGeneratorIgnore]
        public IfcLuminousIntensityDistributionMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal? (IfcLuminousIntensityDistributionMeasure ifcValue)
        {
            return ifcValue.value;
        }

        [BuildGeneratorIgnore]
        public static implicit operator IfcLuminousIntensityDistributionMeasure(decimal? netValue)
        {
            return new IfcLuminousIntensityDistributionMeasure(netValue);
        }
        /// <summary>
        /// Null turns into an empty string via Convert.ToString on the boxed value, while a number
        /// is formatted with the current culture.
        /// </summary>
        [BuildGeneratorIgnore]
        public override String ToString()
        {
            return Convert.ToString(value);
        }
    }
}
