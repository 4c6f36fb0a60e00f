namespace Domain.Services.Reports
{
    using global::Domain;
    using global::System.Collections.Generic;
    using global::System.Linq;

    /// <summary>
    /// Declares listing Reports for a user name and permission, and reading
    /// RoomTemplateReportFilters for a report flag number string.
    /// </summary>
    public interface IRoomTemplateReports
    {
        IList<Report> GetReports(string userName, IUserPermission userPermission);

        RoomTemplateReportFilters GetReportFilters(string reportFlagNo);
    }
}
