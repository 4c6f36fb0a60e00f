/*
 * Receives a report level view model once renaming of it has finished.
 */
using Desktop.Reports.ReportViewModels;

namespace Desktop.Reports.Commands.ContextMenuItemsCommands
{
    public interface IRenameHandler
    {
        void OnFinishedRenaming(ProjectReportLevelViewModelBase reportLevelViewModel);
    }
}
