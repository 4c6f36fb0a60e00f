using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the stiffness feature of a structural or mechanical member
    /// against rotational a load, calculated as rotational stiffness value (
    /// IfcTorqueMeasure / IfcPlaneAngleMeasure)  (SI unit  Nm/rad).
    /// </remarks>
    public struct IfcRotationalStiffnessMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null means unset. The value is stored as a single number that the caller has already
        /// derived; for example, 200 Nm over 0.1 rad gives 2000, which is stored as is.
        /// </summary>
        private decimal? value;
        public IfcRotationalStiffnessMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcRotationalStiffnessMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcRotationalStiffnessMeasure(decimal? netValue)
        {
            return new IfcRotationalStiffnessMeasure(netValue);
        }
        /// <summary>
        /// Formatting follows the current culture. A null value yields an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
