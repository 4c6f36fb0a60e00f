/*
 * Names the report connections and holds a nullable choice about emailing reports.
 */
namespace Domain
{
    public interface IReportSettings
    {
        string DatabaseName { get; }
        string ReportServerName { get; }
        string ServerName { get; }
        bool? SendReportByEmail { get; }
    }
}
