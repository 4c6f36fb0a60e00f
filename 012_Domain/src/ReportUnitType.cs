/*
 * Unit types for report widths, plus the -1 marker that DefaultFieldProvider compares against to
 * make a column fill the remaining width.
 */
using System.Collections.Generic;

namespace Domain
{
    public static class ReportUnitType
    {
        public static readonly int RemainingWidth = -1;

        public static UnitType Inch { get; } = new UnitType("inch", "in");

        public static UnitType MilliMeter { get; } = new UnitType("Millimeter", "mm");

        public static IEnumerable<UnitType> GetUnitTypes()
        {
            return new List<UnitType>
            {
                MilliMeter,
                Inch
            };
        }
    }
}
