/*
 * Represents one Excel export in the report tree's favourites folder and holds both the favourite
 * record and the export it points to. Name reads and writes the export's name. Refresh swaps in
 * whichever of the two records changed, and tree matching compares favourite ids.
 */
using Desktop.Reports.Commands.ContextMenuItemsCommands;
using Domain;
using Infrastructure.ORM;

namespace Desktop.Reports.ReportViewModels
{
    using ExcelExport = Domain.ExcelExport;

    /// <summary>
    /// An Excel export in the favourites folder: the favourite and the export it points at.
    /// </summary>
    public class ExcelFavoriteViewModel : ReportViewModel<ExcelExport>
    {
        /// <summary>
        /// Both records are supplied by the caller, and Name reads ExcelExport, so the export must
        /// not be null.
        /// </summary>
        public ExcelFavoriteViewModel(ExcelExportFavorite excelFavorite, ExcelExport excelExport, IReportContextMenuCommandFactory contextMenuFactory)
            : base(contextMenuFactory)
        {
            ExcelFavorite = excelFavorite;
            ExcelExport = excelExport;
        }

        public ExcelExportFavorite ExcelFavorite { get; private set; }

        public ExcelExport ExcelExport { get; private set; }

        public override string Name
        {
            get => ExcelExport.Name;
            set => ExcelExport.Name = value;
        }

        public override string Icon => "ExcelIcon";

        public override ExcelExport Model => ExcelExport;

        public override int SortIndex => 40;

        /// <summary>
        /// Takes a changed favourite or a changed export; anything else is ignored.
        /// </summary>
        public override void Refresh(DbParametricItem item)
        {
            switch (item)
            {
                case ExcelExportFavorite favorite:
                    ExcelFavorite = favorite;
                    break;
                case ExcelExport export:
                    ExcelExport = export;
                    // Only a change to the export affects the displayed name; swapping the
                    // favourite needs no notification.
                    Notify(nameof(Name));
                    break;
            }
        }

        public override bool ContainsMatchingItem(ReportTreeItemViewModel treeItemVm)
        {
            // Matching uses the favourite's id and not the export's, so two favourites of the same
            // export count as different tree items.
            return treeItemVm is ExcelFavoriteViewModel favoriteViewModel && ExcelFavorite.Id == favoriteViewModel.ExcelFavorite.Id;
        }
    }
}
