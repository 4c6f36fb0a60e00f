using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the 3D angle formed by three or more intersecting planes at
    /// a common point. (SI unit sr = m2/m2).
    /// </remarks>
    public struct IfcSolidAngleMeasure : IfcMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null when unset. No range check is made, so values beyond a full sphere of about 12.57
        /// sr are stored as given.
        /// </summary>
        private decimal? value;
        public IfcSolidAngleMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcSolidAngleMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcSolidAngleMeasure(decimal? netValue)
        {
            return new IfcSolidAngleMeasure(netValue);
        }
        /// <summary>
        /// The current culture controls the decimal separator. A null value prints as an empty
        /// string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
