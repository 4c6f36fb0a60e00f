using Desktop.Reports.Commands.ContextMenuItemsCommands;
using Domain;
using Infrastructure.ORM;

namespace Desktop.Reports.ReportViewModels
{
    using ExcelExport = Domain.ExcelExport;

    /// <summary>
    /// A folder of the report tree over a ReportLevel (PDF reports) or an ExcelExportLevel (Excel
    /// exports). It holds the reports and sub-folders whose parent id is its level's id.
    /// </summary>
    public abstract class ReportLevelViewModel : ReportTreeItemViewModel
    {
        protected ReportLevelViewModel(IReportContextMenuCommandFactory contextMenuFactory, ReportLevelBase reportLevel)
            : base(contextMenuFactory)
        {
            ReportLevel = reportLevel;
        }

        public ReportLevelBase ReportLevel { get; private set; }

        /// <summary>
        /// A level with no parent (parent id 0) is a root level.
        /// </summary>
        public override bool IsRoot => ReportLevel.ParentId == 0;

        public override bool ShowExpander => true;

        /// <summary>
        /// Folders use 0, so they sort before the reports and exports they hold.
        /// </summary>
        public override int SortIndex => 0;

        /// <summary>
        /// PDF levels hold reports and PDF levels, Excel export levels hold exports and Excel
        /// export levels; in both cases by parent id.
        /// </summary>
        public override bool IsParentOf(object parametricItem)
        {
            switch (parametricItem)
            {
                case Report report:
                    return ReportLevel is ReportLevel && report.ParentId == ReportLevel.Id;
                case ExcelExport export:
                    return ReportLevel is ExcelExportLevel && export.ExcelExportLevelId == ReportLevel.Id;
                case ReportLevelBase level:
                    return level.GetType() == ReportLevel.GetType() && level.ParentId == ReportLevel.Id;
            }

            return false;
        }

        public override void Refresh(DbParametricItem item)
        {
            // The cast throws if item is not a report level.
            ReportLevel = (ReportLevelBase)item;
            Notify(nameof(Name));
        }

        public override bool ContainsMatchingItem(ReportTreeItemViewModel treeItemVm)
        {
            return treeItemVm is ReportLevelViewModel level
                   && level.ReportLevel.GetType() == ReportLevel.GetType()
                   && level.ReportLevel.Id == ReportLevel.Id;
        }
    }
}
