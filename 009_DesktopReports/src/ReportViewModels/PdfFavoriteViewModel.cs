/*
 * Puts a favourite entry and the PDF report it points at into the report tree as one item. Name
 * reads and writes the report's name, and Refresh swaps in whichever of the two was changed. Two
 * such items match by favourite.
 */
using Desktop.Reports.Commands.ContextMenuItemsCommands;
using Domain;
using Infrastructure.ORM;

namespace Desktop.Reports.ReportViewModels
{
    /// <summary>
    /// A PDF report in the favourites folder: the favourite and the report it points at.
    /// </summary>
    public class PdfFavoriteViewModel : ReportViewModel<Report>
    {
        public PdfFavoriteViewModel(ReportFavorite favorite, Report report, IReportContextMenuCommandFactory contextMenuFactory)
            : base(contextMenuFactory)
        {
            Favorite = favorite;
            Report = report;
        }

        public ReportFavorite Favorite { get; private set; }

        public Report Report { get; private set; }

        public override string Name
        {
            get => Report.Name;
            set => Report.Name = value;
        }

        public override string Icon => "PdfIcon";

        public override Report Model => Report;

        /// <summary>
        /// 40 sorts it after the folders, which use 0.
        /// </summary>
        public override int SortIndex => 40;

        /// <summary>
        /// Takes a changed favourite or a changed report; anything else is ignored.
        /// </summary>
        public override void Refresh(DbParametricItem item)
        {
            switch (item)
            {
                case ReportFavorite favorite:
                    Favorite = favorite;
                    break;
                case Report report:
                    Report = report;
                    // Only a new report raises a change of Name, since Name is read from the
                    // report.
                    Notify(nameof(Name));
                    break;
            }
        }

        public override bool ContainsMatchingItem(ReportTreeItemViewModel treeItemVm)
        {
            // Compares favourite ids, not report ids, so two favourites of one report stay
            // separate items.
            return treeItemVm is PdfFavoriteViewModel favoriteViewModel && Favorite.Id == favoriteViewModel.Favorite.Id;
        }
    }
}
