/*
 * Per-item log results: who last changed an item's standard data and when, plus the same for each
 * dynamic field that has its own log entries.
 */
using System.Collections.Generic;

namespace Integration.Office.ExcelExport.Attributes
{
    public class LogData
    {
        public LogData(LogDataPoint standard, IDictionary<DynFieldIdentifier, LogDataPoint> dynamic)
        {
            Standard = standard;
            Dynamic = dynamic;
        }

        public LogDataPoint Standard { get; private set; }
        /// <summary>
        /// Keyed by field identifier, which compares by its four numbers, so a lookup needs an
        /// equal identifier, not the same instance.
        /// </summary>
        public IDictionary<DynFieldIdentifier, LogDataPoint> Dynamic { get; private set; } 
    }

    public class LogDataPoint
    {
        public LogDataPoint(string email, string date)
        {
            Email = email;
            Date = date;
        }

        public string Email { get; private set; }
        public string Date { get; private set; }
    }
}
