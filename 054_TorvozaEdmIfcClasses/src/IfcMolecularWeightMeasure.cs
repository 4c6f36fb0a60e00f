using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the weight of a molecule.
    /// </remarks>
    public struct IfcMolecularWeightMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null when unset, including for a default instance. The value is stored as given, with no
        /// sign or range check.
        /// </summary>
        private decimal? value;
        public IfcMolecularWeightMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcMolecularWeightMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcMolecularWeightMeasure(decimal? netValue)
        {
            return new IfcMolecularWeightMeasure(netValue);
        }
        /// <summary>
        /// An empty string comes back for null. A set value prints in the current culture's format.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
