/*
 * Lists the reports offered for articles: those whose FlagNumber is in FlagNumbers, ordered by
 * BuiltIn and then by Name. Each one is wrapped in a ReportViewModel with the injected generator
 * and an empty string argument. The result is cached per instance on the first read of Reports.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.ORM;
using Torvoza.Galtenix.ORM;
using Desktop.Common.Reports;

namespace SYVARO.Articles.Dialogs.ArticleDialog
{
    public class ArticleReportManager
    {
        private static readonly string[] FlagNumbers =
            {
                "20",
                "24",
                "26",
                "28"
            };

        private readonly IReportGenerator reportGenerator;
        private IEnumerable<ReportViewModel> reports;

        public ArticleReportManager(IReportGenerator reportGenerator)
        {
            this.reportGenerator = reportGenerator;
        }

        public IEnumerable<ReportViewModel> Reports
        {
            // The cached value is a deferred Select, so each enumeration of Reports creates new
            // ReportViewModel objects.
            get { return reports ?? (reports = LoadReports()); }
        }

        private IEnumerable<ReportViewModel> LoadReports()
        {
            return LoadReportsFromDb()
                .Select(report => new ReportViewModel(report, string.Empty, this.reportGenerator));
        }

        private IEnumerable<Report> LoadReportsFromDb()
        {
            var builder = new DbItemMapperBuilder<Report>();
            return builder
                .Filter(f => f.Where(r => r.FlagNumber).In(FlagNumbers))
                .Get()
                .OrderBy(r => r.BuiltIn)
                .ThenBy(r => r.Name);
        }
    }
}
