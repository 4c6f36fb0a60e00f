using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to state the value of a monetary amount; means any type of 'currency'
    /// in which a cost quantity or a product can be expressed (such as US $, AUS $,
    /// Euro etc.).
    /// </remarks>
    public struct IfcMonetaryMeasure : IfcAppliedValueSelect, IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Decimal keeps amounts exact, so 0.10 + 0.20 equals 0.30. Null means no amount, and a
        /// default instance is null. The currency is not stored here, only the number.
        /// </summary>
        private decimal? value;
        public IfcMonetaryMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcMonetaryMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcMonetaryMeasure(decimal? netValue)
        {
            return new IfcMonetaryMeasure(netValue);
        }
        /// <summary>
        /// The current culture sets the separator, so 1234.5 may print as "1234,5". A null value
        /// gives an empty string.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
