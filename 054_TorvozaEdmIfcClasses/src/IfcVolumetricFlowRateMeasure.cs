using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the quantity per unit time of a flow of a fluid (e.g. air)
    /// (SI unit m3/s) .
    /// </remarks>
    public struct IfcVolumetricFlowRateMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null means unset. The value is stored as given, and the caller is responsible for
        /// converting, for example, litres per second into this field's unit.
        /// </summary>
        private decimal? value;
        public IfcVolumetricFlowRateMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcVolumetricFlowRateMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcVolumetricFlowRateMeasure(decimal? netValue)
        {
            return new IfcVolumetricFlowRateMeasure(netValue);
        }
        /// <summary>
        /// Output depends on the current culture. A null value prints as an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
