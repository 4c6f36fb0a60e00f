using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the rate of heat flow divided by area divided by temperature
    /// difference (SI unit W/m2/K) .
    /// </remarks>
    public struct IfcThermalAdmittanceMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Holds a nullable decimal, and a default struct is null. The value is stored as given,
        /// and null survives both implicit conversions.
        /// </summary>
        private decimal? value;
        public IfcThermalAdmittanceMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcThermalAdmittanceMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcThermalAdmittanceMeasure(decimal? netValue)
        {
            return new IfcThermalAdmittanceMeasure(netValue);
        }
        /// <summary>
        /// The current culture sets the separator, so 0.35 may print as "0,35". A null value gives
        /// an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
