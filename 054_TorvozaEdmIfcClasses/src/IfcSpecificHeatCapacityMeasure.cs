using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure of heat energy per temperature and mass  (SI unit J/kg/K).
    /// </remarks>
    public struct IfcSpecificHeatCapacityMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Holds a nullable decimal, and a default struct is null. The value is stored as given,
        /// with no sign check.
        /// </summary>
        private decimal? value;
        public IfcSpecificHeatCapacityMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcSpecificHeatCapacityMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcSpecificHeatCapacityMeasure(decimal? netValue)
        {
            return new IfcSpecificHeatCapacityMeasure(netValue);
        }
        /// <summary>
        /// A null value returns an empty string. Other values print in the current culture's
        /// format.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
