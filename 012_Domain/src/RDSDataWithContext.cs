/*
 * Extends RDSData with read-only columns that describe where a value comes from, its standard-room
 * template values per data type, and its zone.
 */
using Domain.DynGui;

namespace Domain
{
    public class RDSDataWithContext : RDSData, IDynGuiContextData
    {
        public string Source { get; set; }
        public bool HasStdData { get; set; }
        public string StdTextValue { get; set; }
        public decimal? StdNumericValue { get; set; }
        public bool? StdLogicValue { get; set; }
        public string StdHtmlValue { get; set; }
        public string Zone { get; set; }
        public string ZoneType { get; set; }
    }
}
