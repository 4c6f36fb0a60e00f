/*
 * Declares fetching ReportDescriptors for an array of report flag number strings.
 */
namespace Domain.Services.Reports
{
    using global::Domain;
    using global::System.Collections.Generic;

    public interface IReportDescriptorProvider
    {
        IEnumerable<ReportDescriptor> GetReports(string[] reportFlagNumbersToGet);
    }
}
