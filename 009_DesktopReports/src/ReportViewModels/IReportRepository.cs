/*
 * Reads report data: PDF reports and Excel exports by id, by parent or in full, plus report levels
 * and favorites. The favorite lookups are generic over DbParametricItem types and come in plain
 * and shared pairs, each with a fetch by id and a check by id.
 */
using System.Collections.Generic;
using Domain;
using Infrastructure.ORM;

namespace Desktop.Reports.ReportViewModels
{
    public interface IReportRepository
    {
        IEnumerable<ReportFavorite> GetAvailablePdfFavorites();

        IEnumerable<ExcelExportFavorite> GetAvailableExcelFavorites();

        TReport GetFavorite<TReport>(int id) where TReport : DbParametricItem;

        TReport GetSharedFavorite<TReport>(int id) where TReport : DbParametricItem;

        bool IsFavorite<TReport>(int id);

        bool IsSharedFavorite<TReport>(int id);

        IEnumerable<ReportLevel> GetReportLevels();

        IEnumerable<Domain.ExcelExport> GetAllExcelExports();

        IEnumerable<Report> GetPdfReportsByIds(IEnumerable<int> reportIds);

        IEnumerable<Report> GetPdfProjectReports(int parentId);

        IEnumerable<Report> GetPdfReportsByParentId(int parentId);

        IEnumerable<Report> GetAllPdfReports();

        Report GetPdfReport(int reportId);

        Domain.ExcelExport GetExcelExport(int exportId);
    }
}
