/*
 * Declares a read-only source of report view models.
 */
using System.Collections.Generic;

namespace SYVARO.Finishes.Reports
{
    public interface IReportManager
    {
        IEnumerable<ReportViewModel> Reports { get; }
    }
}
