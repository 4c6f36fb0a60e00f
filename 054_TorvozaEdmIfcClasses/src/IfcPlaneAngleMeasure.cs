using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the angle between two intersecting line. (SI unit rad =
    /// m/m)
    /// </remarks>
    public struct IfcPlaneAngleMeasure : IfcMeasureValue, IfcOrientationSelect, ISelectBoth
    {
        /// <summary>
        /// Null means unset. The unit is not stored or checked, so radians and degrees are both
        /// held as plain numbers, and a value of 3.14 is kept unchanged.
        /// </summary>
        private decimal? value;
        public IfcPlaneAngleMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcPlaneAngleMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcPlaneAngleMeasure(decimal? netValue)
        {
            return new IfcPlaneAngleMeasure(netValue);
        }
        /// <summary>
        /// The current culture controls the separator in the output. A null value yields an empty
        /// string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
