using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the ratio shear stress to shear strain within the elastic
    /// limit.
    /// </remarks>
    public struct IfcShearModulusMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null means unset, and a default struct is null. The value is stored without any sign or
        /// range check.
        /// </summary>
        private decimal? value;
        public IfcShearModulusMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcShearModulusMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcShearModulusMeasure(decimal? netValue)
        {
            return new IfcShearModulusMeasure(netValue);
        }
        /// <summary>
        /// Formatting depends on the current culture. A null value yields an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
