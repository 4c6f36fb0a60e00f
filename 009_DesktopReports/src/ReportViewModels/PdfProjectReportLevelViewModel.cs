/*
 * Tree node for a user-defined PDF report level; all of its behaviour, including renaming, comes
 * from ProjectReportLevelViewModelBase.
 */
using Desktop.Reports.Commands.ContextMenuItemsCommands;
using Domain;

namespace Desktop.Reports.ReportViewModels
{
    public class PdfProjectReportLevelViewModel : ProjectReportLevelViewModelBase
    {
        public PdfProjectReportLevelViewModel(
            IReportContextMenuCommandFactory contextMenuFactory,
            ReportLevel reportLevel)
            : base(contextMenuFactory, reportLevel)
        {
        }
    }
}
