/*
 * Loads the reports whose FlagNumber is in the requested list and wraps each one in a
 * ReportDescriptor that carries only the Report.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.Reports
{
    public class ReportDescriptor
    {
        public ReportDescriptor(Report report)
        {
            Report = report;
        }

        public Report Report { get; }
    }

    internal sealed class ReportDescriptorProvider : IReportDescriptorProvider
    {
        private readonly IDbItemBuilderFactory itemMapperBuilderFactory;

        public ReportDescriptorProvider(IDbItemBuilderFactory itemMapperBuilderFactory)
        {
            this.itemMapperBuilderFactory = itemMapperBuilderFactory;
        }

        public IEnumerable<ReportDescriptor> GetReports(string[] reportFlagNumbersToGet)
        {
            var reports = LoadReportsFromDb(reportFlagNumbersToGet);

            return reports.Select(report => new ReportDescriptor(report)).ToList();
        }

        private IEnumerable<Report> LoadReportsFromDb(string[] reportFlagNumbersToGet)
        {
            // Ordering by the bool BuiltIn puts false before true, so reports that are not built
            // in come first, and each group is sorted by Name.
            return itemMapperBuilderFactory
                .Get<Report>()
                .Filter(f => f
                    .Where(r => r.FlagNumber)
                    .In(reportFlagNumbersToGet))
                .Get()
                .OrderBy(r => r.BuiltIn)
                .ThenBy(r => r.Name);
        }
    }
}
