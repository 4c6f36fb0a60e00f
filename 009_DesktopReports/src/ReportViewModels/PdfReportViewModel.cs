/*
 * Represents one PDF report as a leaf in the report tree. The leaf's name is the report's name,
 * and Refresh swaps in a reloaded report and raises change notifications. Tree matching compares
 * report ids.
 */
using Desktop.Reports.Commands.ContextMenuItemsCommands;
using Domain;
using Infrastructure.ORM;

namespace Desktop.Reports.ReportViewModels
{
    /// <summary>
    /// Tree leaf for one PDF report.
    /// </summary>
    public class PdfReportViewModel : ReportViewModel<Report>
    {
        private Report report;

        public PdfReportViewModel(Report report, IReportContextMenuCommandFactory contextMenuFactory)
            : base(contextMenuFactory)
        {
            Report = report;
        }

        public Report Report
        {
            get => report;
            private set
            {
                // Name is read from the report, so replacing the report notifies Name as well.
                report = value;
                Notify(nameof(Report));
                Notify(nameof(Name));
            }
        }

        public override string Name
        {
            get => Report.Name;
            set => Report.Name = value;
        }

        public override string Icon => "PdfIcon";

        public override Report Model => Report;

        /// <summary>
        /// After the folders, which use 0.
        /// </summary>
        public override int SortIndex => 40;

        public override void Refresh(DbParametricItem item)
        {
            // The cast throws if item is not a Report.
            Report = (Report)item;
        }

        public override bool ContainsMatchingItem(ReportTreeItemViewModel treeItemVm)
        {
            // Ids are compared instead of references because Refresh replaces the instance with a
            // reloaded one.
            return treeItemVm is PdfReportViewModel pdfReportViewModel && Report.Id == pdfReportViewModel.Report.Id;
        }
    }
}
