using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Parameter value is a measure showing the value of the parameter.
    /// </remarks>
    public struct IfcParameterValue : IfcMeasureValue, IfcTrimmingSelect, ISelectBoth
    {
        /// <summary>
        /// Holds the parameter as a nullable decimal, and a default struct is null. The value is
        /// stored as given, and null survives both implicit conversions unchanged.
        /// </summary>
        private decimal? value;
        public IfcParameterValue(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcParameterValue ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcParameterValue(decimal? netValue)
        {
            return new IfcParameterValue(netValue);
        }
        /// <summary>
        /// A null value prints as an empty string. A set value prints in the current culture's
        /// format.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
