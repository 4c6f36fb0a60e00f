namespace Domain.Services.Reports
{
    using global::Domain;
    using global::System.Collections.Generic;
    using global::System.Linq;

    /// <summary>
    /// Declares listing Reports for a user name and permission, and reading RoomReportFilters for a
    /// report flag number string.
    /// </summary>
    public interface IRoomReports
    {
        IList<Report> GetReports(string userName, IUserPermission userPermission);

        RoomReportFilters GetReportFilters(string reportFlagNo);
    }
}
