using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Integer
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the number of minutes in the hour. Although it is possible
    /// to measure the time with the more general IfcTimeMeasure measure
    /// (based on the number of seconds), the IfcMinuteInHour measure type
    /// offers the possibility to specify as integer value the number of minutes in the
    /// hour. 
    /// </remarks>
    public struct IfcMinuteInHour
    {
        /// <summary>
        /// Holds a whole number of minutes, or null when unset. A default instance is null. The
        /// constructor stores any int as given, including negatives or values of 60 and above,
        /// because no range is checked here.
        /// </summary>
        private int? value;
        public IfcMinuteInHour(int? value)
        {
            this.value = value;
        }
        public static implicit operator int?(IfcMinuteInHour ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcMinuteInHour(int? netValue)
        {
            return new IfcMinuteInHour(netValue);
        }
        /// <summary>
        /// Convert.ToString on a null value yields an empty string. A set value prints in the
        /// current culture's format, for example 45 prints as "45".
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
