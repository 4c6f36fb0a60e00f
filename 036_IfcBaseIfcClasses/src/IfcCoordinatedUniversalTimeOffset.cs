/*
 * Models a UTC offset as an hour, a minute and a direction. All three live in the inherited
 * Attributes store: the hour and minute are held as boxed int values, and the direction is held as
 * either a name string or an enum value.
 */
using Ifc.Base.IfcClasses;
using System;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcCoordinatedUniversalTimeOffset;
    /// 	HourOffset	 : IfcHourInDay;
    /// 	MinuteOffset	 : IfcMinuteInHour;
    /// 	Sense	 : IfcAheadOrBehind;
    /// END_ENTITY; -- IfcCoordinatedUniversalTimeOffset
    /// </code>
    /// </summary>
    public class IfcCoordinatedUniversalTimeOffset : Instance {

        /// <summary>
        /// The stored object is unboxed as int? before it is converted to IfcHourInDay, so the
        /// attribute must hold a boxed int or null. A boxed long, for example, throws
        /// InvalidCastException at the unboxing step. The setter converts to int? first, which
        /// keeps values written here readable.
        /// </summary>
        public IfcHourInDay HourOffset { get { return (IfcHourInDay)(int?)Attributes["HourOffset"]; } set { SetAttribute("HourOffset", (int?)value); } }

        /// <summary>
        /// This follows the same int? round trip as HourOffset.
        /// </summary>
        public IfcMinuteInHour MinuteOffset { get { return (IfcMinuteInHour)(int?)Attributes["MinuteOffset"]; } set { SetAttribute("MinuteOffset", (int?)value); } }

        /// <summary>
        /// A missing value, an empty value or an unrecognised name falls back to AHEAD, so a sign
        /// that was never set reads as ahead.
        /// </summary>
        public IfcAheadOrBehind Sense { get { object val = Attributes["Sense"]; if (val is string && !string.IsNullOrEmpty((string)val) && Enum.IsDefined(typeof(IfcAheadOrBehind), val)) { return (IfcAheadOrBehind)Enum.Parse(typeof(IfcAheadOrBehind), (string)val); } else if (val is IfcAheadOrBehind) { return (IfcAheadOrBehind)val; } else return IfcAheadOrBehind.AHEAD;; } set { SetAttribute("Sense", value); } }
	}
}
