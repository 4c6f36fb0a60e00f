using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the ratio of uniaxial stress to uniaxial strain
    /// (SI units N/m/m = N/m2 = Pa). The modulus of elasticity, E, describes a
    /// relationship between the stress component x and strain component x.
    /// </remarks>
    public struct IfcModulusOfElasticityMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null means unset, and a default-constructed struct is null. The value is kept as a
        /// decimal, so whole numbers and fractions keep their exact decimal digits until they reach
        /// this field.
        /// </summary>
        private decimal? value;
        public IfcModulusOfElasticityMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcModulusOfElasticityMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcModulusOfElasticityMeasure(decimal? netValue)
        {
            return new IfcModulusOfElasticityMeasure(netValue);
        }
        /// <summary>
        /// The current culture decides the decimal separator, so 2.5 may print as "2,5". A null
        /// value prints as an empty string rather than throwing.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
