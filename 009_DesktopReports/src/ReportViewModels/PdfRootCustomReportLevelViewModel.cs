/*
 * Provides the root node for custom PDF reports, with a localized title that cannot be changed.
 * Unlike the Excel counterpart, it sets no help text of its own.
 */
using Desktop.Reports.Commands.ContextMenuItemsCommands;
using Languages;

namespace Desktop.Reports.ReportViewModels
{
    public class PdfRootCustomReportLevelViewModel : RootCustomReportLevelViewModelBase
    {
        public PdfRootCustomReportLevelViewModel(IReportContextMenuCommandFactory contextMenuFactory)
            : base(contextMenuFactory)
        {
        }

        public override string Name
        {
            get
            {
                return Language.GetLang("LANG_CUSTOM_PDF_REPORTS");
            }
            set { }
        }
        
        /// <summary>
        /// Matches any other instance by type alone.
        /// </summary>
        public override bool ContainsMatchingItem(ReportTreeItemViewModel treeItemVm) => treeItemVm is PdfRootCustomReportLevelViewModel;
    }
}
