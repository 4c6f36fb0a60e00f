using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the ratio moisture flux density to moisture mass
    /// concentration gradient. Moisture diffusion is the combined migration of vapour
    /// diffusion and liquid moisture flow under influence of a moisture mass
    /// concentration gradient. 
    /// </remarks>
    public struct IfcMoistureDiffusivityMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// A nullable decimal, with null meaning unset. The implicit operator from decimal? lets
        /// plain numbers and null be assigned directly. The value is stored without any check.
        /// </summary>
        private decimal? value;
        public IfcMoistureDiffusivityMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcMoistureDiffusivityMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcMoistureDiffusivityMeasure(decimal? netValue)
        {
            return new IfcMoistureDiffusivityMeasure(netValue);
        }
        /// <summary>
        /// Prints with current-culture formatting, so a separator may be a comma. A null value
        /// returns an empty string instead of throwing.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
