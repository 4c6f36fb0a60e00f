/*
 * Base for root levels of the report tree: always root, expandable, sorted at index 0, with a
 * description that raises change notification on every set. Items whose parent reference is 0
 * belong directly under it, and Refresh does nothing.
 */
using Desktop.Reports.Commands.ContextMenuItemsCommands;
using Domain;

namespace Desktop.Reports.ReportViewModels
{
    public abstract class RootCustomReportLevelViewModelBase : ReportTreeItemViewModel
    {
        private string description;
        protected RootCustomReportLevelViewModelBase(IReportContextMenuCommandFactory contextMenuFactory) : base(contextMenuFactory)
        {
        }

        public override bool ShowExpander { get; } = true;

        public override bool IsRoot => true;

        public override int SortIndex => 0;

        public string Description
        {
            get => description;
            set
            {
                description = value; Notify(nameof(Description));
            }
        }

        /// <summary>
        /// A zero parent reference marks a top-level item: a Report with ParentId 0 gives true, one
        /// with ParentId 5 gives false, and any other type gives false.
        /// </summary>
        public override bool IsParentOf(object parametricItem)
        {
            return parametricItem is ReportLevelBase level && level.ParentId == 0
                || parametricItem is Report report && report.ParentId == 0
                || parametricItem is Domain.ExcelExport export && export.ExcelExportLevelId == 0;
        }

        public override void Refresh(Infrastructure.ORM.DbParametricItem item)
        {
            return;
        }
    }
}
