/*
 * GUI data record that also carries the Report it belongs to.
 */
using Domain.DynGui;

namespace Domain
{
    public class ReportData : DynGuiData
    {
        public Report Report { get; set; }
    }
}
