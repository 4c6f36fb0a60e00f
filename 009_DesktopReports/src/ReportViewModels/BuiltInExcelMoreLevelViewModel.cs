/*
 * Supplies a non-root tree node, titled by the localized LANG_MORE text, that groups built-in
 * Excel exports. It mirrors the built-in Excel root level except for IsRoot, the title and the
 * lack of help text.
 */
using Desktop.Reports.Commands.ContextMenuItemsCommands;
using Desktop.Reports.ExcelExport;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Reports.ReportViewModels
{
    public class BuiltInExcelMoreLevelViewModel : ReportTreeItemViewModel
    {
        private string description;

        public override bool ShowExpander => true;

        public BuiltInExcelMoreLevelViewModel(IReportContextMenuCommandFactory getContextMenuItems)
            :base(getContextMenuItems)
        {
        }

        public override bool IsRoot => false;

        public override string Name
        {
            get
            {
                return Language.GetLang("LANG_MORE");
            }
            set { }
        }

        public override int SortIndex => 0;

        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                Notify(nameof(Description));
            }
        }

        /// <summary>
        /// This accepts the same BuiltInExcelExport items as BuiltInExcelLevelViewModel does, so
        /// when both are in the tree FindParentOf returns whichever it reaches first.
        /// </summary>
        public override bool IsParentOf(object parametricItem)
        {
            if (parametricItem is BuiltInExcelExport)
                return true;

            return false;
        }

        public override void Refresh(DbParametricItem item)
        {
        }

        /// <summary>
        /// Any other instance of this type counts as the same node.
        /// </summary>
        public override bool ContainsMatchingItem(ReportTreeItemViewModel treeItemVm) => treeItemVm is BuiltInExcelMoreLevelViewModel;
    }
}
