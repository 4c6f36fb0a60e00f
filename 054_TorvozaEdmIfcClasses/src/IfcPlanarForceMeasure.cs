using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the magnitude of a force in a plane (acting in the reference
    /// plane of a planar element).
    /// </remarks>
    public struct IfcPlanarForceMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null means unset, and a default instance holds null. No sign check is made, so both
        /// negative and positive forces are stored as given.
        /// </summary>
        private decimal? value;
        public IfcPlanarForceMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcPlanarForceMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcPlanarForceMeasure(decimal? netValue)
        {
            return new IfcPlanarForceMeasure(netValue);
        }
        /// <summary>
        /// Uses current-culture formatting, so 2.5 may print as "2,5". A null value gives an empty
        /// string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
