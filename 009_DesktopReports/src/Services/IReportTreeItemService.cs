/*
 * Builds the report tree as a read-only collection of view models and maps a single
 * DbParametricItem to one tree item.
 */
using System.Collections.Generic;
using Desktop.Reports.ReportViewModels;
using Infrastructure.ORM;

namespace Desktop.Reports.Services
{
    public interface IReportTreeItemService
    {
        IReadOnlyCollection<ReportTreeItemViewModel> BuildTree();

        ReportTreeItemViewModel Map<TItem>(TItem dbParametricItem) where TItem:DbParametricItem;
    }
}
