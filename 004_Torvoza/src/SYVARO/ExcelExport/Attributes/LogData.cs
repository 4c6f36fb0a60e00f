/*
 * Pairs an item's latest overall edit with its latest edit per dynamic field. Each point holds an
 * editor email and a time, both as text, as LogService reads them.
 */
using System.Collections.Generic;

namespace SYVARO.ExcelExport.Attributes
{
    public class LogData
    {
        public LogData(LogDataPoint standard, IDictionary<DynFieldIdentifier,LogDataPoint> dynamic)
        {
            Standard = standard;
            Dynamic = dynamic;
        }

        public LogDataPoint Standard { get; private set; }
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
