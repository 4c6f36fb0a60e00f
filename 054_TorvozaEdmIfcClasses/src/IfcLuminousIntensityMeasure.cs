/*
 * Stores a nullable decimal as IfcLuminousIntensityMeasure for IfcMeasureValue and ISelectBoth
 * uses; implicit conversions from and back to decimal? return the same value.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    [Serializable]
    public struct IfcLuminousIntensityMeasure : IfcMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null in a default struct, since no constructor runs to set it.
        /// </summary>
        private decimal? value;
        [BuildGeneratorIgnore]
        public IfcLuminousIntensityMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal? (IfcLuminousIntensityMeasure ifcValue)
        {
            return ifcValue.value;
        }

        [BuildGeneratorIgnore]
        public static implicit operator IfcLuminousIntensityMeasure(decimal? netValue)
        {
            return new IfcLuminousIntensityMeasure(netValue);
        }
        /// <summary>
        /// A null value yields an empty string; numbers follow the current culture.
        /// </summary>
        [BuildGeneratorIgnore]
        public override String ToString()
        {
            return Convert.ToString(value);
        }
    }
}
