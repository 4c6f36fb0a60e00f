/*
 * Wraps one domain ExcelExport as a leaf of the report tree, exposing its name, an icon key and a
 * fixed sort index. Refresh swaps in a new domain object, and ContainsMatchingItem compares by Id,
 * so the node still matches after such a swap.
 */
using System.Linq.Expressions;
using Desktop.Reports.Commands.ContextMenuItemsCommands;
using Infrastructure.ORM;

namespace Desktop.Reports.ReportViewModels
{
    using ExcelExport = Domain.ExcelExport;

    public class ExcelExportViewModel : ReportViewModel<ExcelExport>
    {
        private ExcelExport excelExport;

        public ExcelExportViewModel(ExcelExport excelExport, IReportContextMenuCommandFactory getContextMenuItems)
            : base(getContextMenuItems)
        {
            ExcelExport = excelExport;
        }

        public ExcelExport ExcelExport
        {
            get => excelExport;
            // Raises change events for both ExcelExport and Name, because Name is read through the
            // wrapped object.
            private set
            {
                excelExport = value;
                Notify(nameof(ExcelExport));
                Notify<string>(() => Name);
            }
        }

        public override string Name
        {
            get => ExcelExport.Name;
            set => ExcelExport.Name = value;
        }

        public override string Icon => "ExcelIcon";

        public override ExcelExport Model => ExcelExport;

        public override int SortIndex => 40;

        public override void Refresh(DbParametricItem item)
        {
            // The cast throws InvalidCastException for any item that is not an ExcelExport.
            ExcelExport = (ExcelExport) item;
        }

        public override bool ContainsMatchingItem(ReportTreeItemViewModel treeItemVm)
        {
            if (!(treeItemVm is ExcelExportViewModel excelExportViewModel))
                return false;

            return ExcelExport.Id == excelExportViewModel.ExcelExport.Id;
        }
    }
}
