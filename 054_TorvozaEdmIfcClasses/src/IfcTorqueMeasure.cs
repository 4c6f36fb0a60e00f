using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the tendency of a force to rotate an object about an axis,
    /// fulcrum, or pivot; the product of a force and the perpendicular distance (SI
    /// unit m.N).
    /// </remarks>
    public struct IfcTorqueMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null means unset. No sign check is made, so both clockwise and counter-clockwise torques
        /// are stored as given.
        /// </summary>
        private decimal? value;
        public IfcTorqueMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcTorqueMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcTorqueMeasure(decimal? netValue)
        {
            return new IfcTorqueMeasure(netValue);
        }
        /// <summary>
        /// Formatting follows the current culture. A null value prints as an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
