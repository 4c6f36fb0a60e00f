/*
 * Acts as a fixed root node of the report tree for the built-in Excel exports. Its name and help
 * text come from language lookups rather than stored data. IsParentOf claims every
 * BuiltInExcelExport, so a parent search places such exports under this node. Refresh does nothing
 * because no database item backs the node.
 */
using Desktop.Reports.Commands.ContextMenuItemsCommands;
using Desktop.Reports.ExcelExport;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Reports.ReportViewModels
{
    public class BuiltInExcelLevelViewModel : ReportTreeItemViewModel
    {
        private string description;

        public override bool ShowExpander => true;

        public BuiltInExcelLevelViewModel(IReportContextMenuCommandFactory getContextMenuItems)
            : base(getContextMenuItems)
        {
            HelpText = Language.GetLang("LANG_BUILTIN_EXPORTS_LEVEL_HELP_TEXT");
        }

        public override bool IsRoot => true;

        public override string Name
        {
            get
            {
                return Language.GetLang("LANG_EXCEL_EXPORTS");
            }
            // Assignments are dropped, so the localized title cannot be renamed.
            set { }
        }

        public override int SortIndex => 0;

        public string Description
        {
            get => description;
            set
            {
                description = value;
                Notify(nameof(Description));
            }
        }

        public override string HelpText { get; }

        public override bool IsParentOf(object parametricItem)
        {
            return parametricItem is BuiltInExcelExport;
        }

        public override void Refresh(DbParametricItem item)
        {
        }

        public override bool ContainsMatchingItem(ReportTreeItemViewModel treeItemVm) => treeItemVm is BuiltInExcelLevelViewModel;
    }
}
