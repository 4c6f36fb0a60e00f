/*
 * Builds the favorites branch of the report tree: a single expanded favorites node with view
 * models for the available PDF and Excel favorites. Each view model pairs a favorite with the
 * report or export it points to. When the whole tree is built, favorites whose source record is
 * not found are left out. Mapping one favorite through Map instead shows an error message and
 * returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Reports.Commands.ContextMenuItemsCommands;
using Desktop.Reports.ExcelExport;
using Desktop.Reports.ReportViewModels;
using Domain;
using Frontend.Controls.WPF.BasicTreeView;
using Frontend.WPF.Services;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Reports.Services
{
	internal class FavoriteReportTreeItemService : IFavoriteReportTreeItemService
	{
		private readonly IReportRepository reportRepository;
		private readonly IReportContextMenuCommandFactory contextMenuFactory;
		private readonly IMessageBoxService messageBoxService;

		public FavoriteReportTreeItemService(
			IReportRepository reportRepository,
			IReportContextMenuCommandFactory contextMenuFactory,
			IMessageBoxService messageBoxService)
		{
			this.reportRepository = reportRepository;
			this.contextMenuFactory = contextMenuFactory;
			this.messageBoxService = messageBoxService;
		}

		public IReadOnlyCollection<ReportTreeItemViewModel> BuildTree()
		{
			return GenerateFavoriteReportLevel();
		}

		public ReportTreeItemViewModel Map<TItem>(TItem dbParametricItem) where TItem : DbParametricItem
		{
			switch (dbParametricItem)
			{
				case ReportFavorite favorite:
					// The source report is looked up on every call. If it is gone, the user sees
					// the LANG_DATA_DELETED error and the private Map returns null, so callers
					// must handle a null result.
					var report = reportRepository.GetPdfReport(favorite.ReportId);
					DisplayDataDeletedWhenNoSourceReport(report);
					return Map(favorite, report);
				case ExcelExportFavorite favorite:
					var excelReport = reportRepository.GetExcelExport(favorite.ExportId);
					DisplayDataDeletedWhenNoSourceReport(excelReport);
					return Map(favorite, excelReport);
			}

			throw new ArgumentException($"{dbParametricItem.GetType().Name} is not supported");
		}

		private void DisplayDataDeletedWhenNoSourceReport(DbParametricItem sourceReport)
		{
			if (sourceReport == null)
			{
				messageBoxService.Error(Language.GetLang("LANG_DATA_DELETED"));
			}
		}

		private IReadOnlyCollection<ReportTreeItemViewModel> GenerateFavoriteReportLevel()
		{
			var favoriteReportLevel = new FavoriteLevelViewModel(contextMenuFactory);

			var favoriteReports = reportRepository.GetAvailablePdfFavorites().ToList();
			if (favoriteReports.Any())
			{
				var favoriteReportIds = favoriteReports
					.Select(favorite => favorite.ReportId)
					.ToList();

				// PDF reports are fetched in one call for just the favorite ids and indexed by Id.
				// ToDictionary throws if two returned reports share an Id.
				var reports = reportRepository.GetPdfReportsByIds(favoriteReportIds)
					.ToDictionary(x => x.Id);

				var children = Map(favoriteReports, reports);

				favoriteReportLevel.AddChildren(children);
			}

			var favoriteExcelExport = reportRepository.GetAvailableExcelFavorites().ToList();

			if (favoriteExcelExport.Any())
			{
				// Unlike the PDF branch, all Excel exports are loaded and indexed, not only the
				// favorited ones.
				var excelReports = reportRepository.GetAllExcelExports().ToDictionary(x => x.Id);
				var children = Map(favoriteExcelExport, excelReports);
				favoriteReportLevel.AddChildren(children);
			}

			// The node is expanded even when no favorites were added.
			favoriteReportLevel.IsExpanded = true;

			return new List<ReportTreeItemViewModel> { favoriteReportLevel };
		}

		private ReportViewModel Map(ReportFavorite favorite, Report report)
		{
			// A missing report yields null instead of a view model. In practice only Map<TItem>
			// reaches this with null, because the collection overloads pass dictionary values.
			if (report == null)
			{
				return null;
			}

			return new PdfFavoriteViewModel(favorite, report, contextMenuFactory);
		}

		private ReportViewModel Map(ExcelExportFavorite favorite, Domain.ExcelExport report)
		{
			if (report == null)
			{
				return null;
			}

			return new ExcelFavoriteViewModel(favorite, report, contextMenuFactory);
		}

		private IReadOnlyCollection<ReportViewModel> Map(IReadOnlyCollection<ReportFavorite> favorites, IReadOnlyDictionary<int, Report> reports)
		{
			var reportViewModels = new List<ReportViewModel>();
			foreach (var favorite in favorites)
			{
				// Favorites with no matching report are dropped without the error message that
				// Map<TItem> shows. The result keeps the order of the favorites.
				if (reports.TryGetValue(favorite.ReportId, out var matchingReport))
				{
					reportViewModels.Add(Map(favorite, matchingReport));
				}
			}

			return reportViewModels;
		}

		private IReadOnlyCollection<ReportViewModel> Map(IReadOnlyCollection<ExcelExportFavorite> excelFavorites, IReadOnlyDictionary<int, Domain.ExcelExport> excelReports)
		{
			var reportViewModels = new List<ReportViewModel>();
			foreach (var favorite in excelFavorites)
			{
				if (excelReports.TryGetValue(favorite.ExportId, out var matchingReport))
				{
					reportViewModels.Add(Map(favorite, matchingReport));
				}
			}

			return reportViewModels;
		}
	}
}
