/*
 * Reads reports, report levels, Excel exports and favourites for the reports module. Entities are
 * loaded through the item builder factory, and favourites through the PDF or Excel favourite
 * service, always for the injected user identity. The four favourite queries all go through
 * FindFavorite. It chooses the service from the type argument and the personal or shared lookup
 * from a flag, and it throws for any other type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services.ExcelExports;
using Domain.Services.Reports;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Desktop.Reports.ReportViewModels
{
    /// <summary>
    /// The report perspective's reads: PDF reports, report levels and Excel exports from their
    /// tables, the current user's favorites (personal and shared) through the favorite services.
    /// Favorites are looked up by the id of the report or export they point at; the type parameter
    /// picks ReportFavorite (PDF) or ExcelExportFavorite.
    /// </summary>
    public class ReportRepository : IReportRepository
    {
        private readonly IDbItemBuilderFactory builderFactory;
        private readonly IPdfReportFavoriteService pdfFavoriteService;
        private readonly IExcelExportFavoriteService excelFavoriteService;
        private readonly IUserIdentity userIdentity;

        public ReportRepository(IDbItemBuilderFactory builderFactory, IPdfReportFavoriteService pdfFavoriteService,
            IExcelExportFavoriteService excelFavoriteService, IUserIdentity userIdentity)
        {
            this.builderFactory = builderFactory;
            this.pdfFavoriteService = pdfFavoriteService;
            this.excelFavoriteService = excelFavoriteService;
            this.userIdentity = userIdentity;
        }

        public IEnumerable<ReportFavorite> GetAvailablePdfFavorites() =>
            pdfFavoriteService.GetAvailablePdfFavorites(userIdentity);

        public IEnumerable<ExcelExportFavorite> GetAvailableExcelFavorites() =>
            excelFavoriteService.GetAvailableExcelFavorites(userIdentity);

        /// <summary>
        /// The cast matches the object FindFavorite returns only when TReport is the favourite type
        /// itself. The id is that of the report or export, not of the favourite.
        /// </summary>
        public TReport GetFavorite<TReport>(int id) where TReport : DbParametricItem =>
            (TReport)FindFavorite<TReport>(id, false);

        public TReport GetSharedFavorite<TReport>(int id) where TReport : DbParametricItem =>
            (TReport)FindFavorite<TReport>(id, true);

        /// <summary>
        /// These two methods have no type constraint, but any type other than the two favourite
        /// types still reaches FindFavorite and throws ArgumentException.
        /// </summary>
        public bool IsFavorite<TReport>(int id) => FindFavorite<TReport>(id, false) != null;

        public bool IsSharedFavorite<TReport>(int id) => FindFavorite<TReport>(id, true) != null;

        public IEnumerable<ReportLevel> GetReportLevels() => builderFactory.Get<ReportLevel>().Get().AsList();

        public IEnumerable<Domain.ExcelExport> GetAllExcelExports() => builderFactory.Get<Domain.ExcelExport>().Get().AsList();

        public IEnumerable<Report> GetPdfReportsByIds(IEnumerable<int> reportIds)
        {
            // Duplicates are removed before the query, so ids 3, 3, 5 become IN (3, 5).
            var ids = reportIds.Distinct().AsList();
            // An empty IN list is no valid SQL: no ids, no reports.
            if (!ids.Any())
                return new List<Report>();
            return builderFactory.Get<Report>().GetItems(DbFilter.For<Report>(w => w.Where(r => r.Id).In(ids)));
        }

        /// <summary>
        /// The project's own (not built-in) reports under the parent level.
        /// </summary>
        public IEnumerable<Report> GetPdfProjectReports(int parentId) =>
            GetPdfReportsByParentId(parentId).Where(r => !r.BuiltIn).AsList();

        /// <summary>
        /// Built-in reports are included as well; GetPdfProjectReports filters this list.
        /// </summary>
        public IEnumerable<Report> GetPdfReportsByParentId(int parentId) =>
            builderFactory.Get<Report>().GetItems(DbFilter.For<Report>(w => w.Where(r => r.ParentId).IsEqualTo(parentId)));

        public IEnumerable<Report> GetAllPdfReports() => builderFactory.Get<Report>().Get().AsList();

        public Report GetPdfReport(int reportId) => builderFactory.Get<Report>().GetItem(reportId);

        public Domain.ExcelExport GetExcelExport(int exportId) => builderFactory.Get<Domain.ExcelExport>().GetItem(exportId);

        private DbParametricItem FindFavorite<TReport>(int id, bool shared)
        {
            if (typeof(TReport) == typeof(ReportFavorite))
                return shared ? pdfFavoriteService.GetSharedByReportId(id) : pdfFavoriteService.GetUserFavoriteByReportId(id, userIdentity);
            if (typeof(TReport) == typeof(ExcelExportFavorite))
                return shared ? excelFavoriteService.GetSharedByExcelExportId(id) : excelFavoriteService.GetUserFavoriteByExcelExportId(id, userIdentity);
            throw new ArgumentException(typeof(TReport).Name + " is no favorite type");
        }
    }
}
