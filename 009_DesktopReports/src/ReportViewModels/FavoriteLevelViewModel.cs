/*
 * Acts as the root node that gathers favorites. IsParentOf accepts both ReportFavorite and
 * ExcelExportFavorite items, so report and Excel export favorites share one parent. Name and help
 * text are localized lookups, the Name setter ignores input, and Refresh does nothing because no
 * stored item backs the node.
 */
using Desktop.Reports.Commands.ContextMenuItemsCommands;
using Domain;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Reports.ReportViewModels
{
    public class FavoriteLevelViewModel : ReportTreeItemViewModel
    {
        private string description;

        public override bool ShowExpander => true;

        public FavoriteLevelViewModel(IReportContextMenuCommandFactory contextMenuFactory)
            : base(contextMenuFactory)
        {
            HelpText = Language.GetLang("LANG_FAVORITES_LEVEL_HELP_TEXT");
        }

        public override bool IsRoot => true;

        public override string Name
        {
            get
            {
                return Language.GetLang("LANG_FAVORITES");
            }
            set { }
        }

        public override int SortIndex => 0;

        /// <summary>
        /// Description raises a change notification on every set, even when the value is unchanged.
        /// </summary>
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

        public override bool IsParentOf(object parametricItem) =>
            parametricItem is ReportFavorite || parametricItem is ExcelExportFavorite;

        public override void Refresh(DbParametricItem item)
        {
        }

        public override bool ContainsMatchingItem(ReportTreeItemViewModel treeItemVm) => treeItemVm is FavoriteLevelViewModel;
    }
}
