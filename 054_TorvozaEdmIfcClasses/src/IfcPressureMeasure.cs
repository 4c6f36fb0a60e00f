using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the magnitude of force per unit area (SI unit  N/m/m = N/m2
    /// = Pa).
    /// </remarks>
    public struct IfcPressureMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Holds a nullable decimal, with null meaning unset. No sign check is made, so negative
        /// values such as a suction pressure are stored as given.
        /// </summary>
        private decimal? value;
        public IfcPressureMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcPressureMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcPressureMeasure(decimal? netValue)
        {
            return new IfcPressureMeasure(netValue);
        }
        /// <summary>
        /// Formatting depends on the current culture. A null value returns an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
