/*
 * Declares listing all ReportLevel records and saving one with a bool result.
 */
namespace Domain.Services.Reports
{
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::Domain;

    public interface IReportLevelService
    {
        IEnumerable<ReportLevel> GetAllReportLevels();
        bool Save(ReportLevel reportLevel);
    }
}
