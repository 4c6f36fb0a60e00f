/*
 * Immutable message carrying one ReportTreeItemViewModel, set in the constructor and exposed
 * through a get-only property; null is stored as given.
 */
using Desktop.Reports.ReportViewModels;

namespace Desktop.Reports.Events
{
    public class SelectedReportTreeItemChangedEvent
    {
        public ReportTreeItemViewModel ReportTreeItemViewModel { get; }

        public SelectedReportTreeItemChangedEvent(ReportTreeItemViewModel reportTreeItemViewModel)
        {
            ReportTreeItemViewModel = reportTreeItemViewModel;
        }
    }
}
