/*
 * Shows a user-defined Excel export level in the tree, taking its rename handling from
 * ProjectReportLevelViewModelBase and only adding a localized help text fixed at construction.
 */
using Desktop.Reports.Commands.ContextMenuItemsCommands;
using Domain;
using Languages;

namespace Desktop.Reports.ReportViewModels
{

    public class ExcelExportProjectReportLevelViewModel : ProjectReportLevelViewModelBase
    {
        public ExcelExportProjectReportLevelViewModel(IReportContextMenuCommandFactory contextMenuFactory, ExcelExportLevel excelExportLevel)
            : base(contextMenuFactory, excelExportLevel)

        {
            HelpText = Language.GetLang("LANG_PROJECT_EXPORTS_LEVEL_HELP_TEXT");
        }

        public override string HelpText { get; }
    }
}
