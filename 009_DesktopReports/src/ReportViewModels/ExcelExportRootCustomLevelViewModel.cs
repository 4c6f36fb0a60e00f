/*
 * Provides the root node for custom Excel exports, with a localized title that ignores assignments
 * and a help text fixed at construction. It shares its help text lookup key with the project Excel
 * export levels.
 */
using Desktop.Reports.Commands.ContextMenuItemsCommands;
using Languages;

namespace Desktop.Reports.ReportViewModels
{
    public class ExcelExportRootCustomLevelViewModel : RootCustomReportLevelViewModelBase
    {
        public ExcelExportRootCustomLevelViewModel(IReportContextMenuCommandFactory contextMenuFactory)
            : base(contextMenuFactory)
        {
            HelpText = Language.GetLang("LANG_PROJECT_EXPORTS_LEVEL_HELP_TEXT");
        }

        public override string Name
        {
            get
            {
                return Language.GetLang("LANG_CUSTOM_EXCEL_EXPORTS");
            }
            set { }
        }

        public override string HelpText { get; }

        /// <summary>
        /// Matches by type alone, so any two instances count as the same node.
        /// </summary>
        public override bool ContainsMatchingItem(ReportTreeItemViewModel treeItemVm) => treeItemVm is ExcelExportRootCustomLevelViewModel;
    }
}
