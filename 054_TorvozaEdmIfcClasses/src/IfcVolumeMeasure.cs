using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the volume, i.e. extent of three-dimensional figure (SI unit
    /// m3) or cubic content in three dimensions.
    /// </remarks>
    public struct IfcVolumeMeasure : IfcMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Holds a nullable decimal, with null meaning unset. No check is made, so negative and
        /// zero volumes are stored as given.
        /// </summary>
        private decimal? value;
        public IfcVolumeMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcVolumeMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcVolumeMeasure(decimal? netValue)
        {
            return new IfcVolumeMeasure(netValue);
        }
        /// <summary>
        /// A null value returns an empty string. A set value uses current-culture formatting.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
