using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the activity for ionizing radiation (SI unit  Bq = 1/s).
    /// </remarks>
    public struct IfcRadioActivityMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null when unset. The value is stored as given, and both implicit operators pass null
        /// through unchanged.
        /// </summary>
        private decimal? value;
        public IfcRadioActivityMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcRadioActivityMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcRadioActivityMeasure(decimal? netValue)
        {
            return new IfcRadioActivityMeasure(netValue);
        }
        /// <summary>
        /// The current culture decides the decimal separator, so 3.7 may print as "3,7". A null
        /// value gives an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
