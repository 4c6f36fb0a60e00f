/*
 * Excel variant of the report tree service that also returns the project report levels.
 */
using System.Collections.Generic;
using Desktop.Reports.ReportViewModels;

namespace Desktop.Reports.Services
{
    public interface IExcelReportTreeItemService : IReportTreeItemService
    {
        IReadOnlyCollection<ReportTreeItemViewModel> GetProjectReportLevels();
    }
}
