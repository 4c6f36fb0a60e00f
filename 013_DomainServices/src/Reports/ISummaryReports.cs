/*
 * Declares aggregate figures: named decimal project values, area by function, area and room count
 * per group, user activities, unique logins, RdsStatusType entries and equipment list usage. Only
 * GetUniqueLogins takes an argument, the number of days.
 */
namespace Domain.Services.Reports
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text;
    using global::System.Threading.Tasks;
    using Domain;

    public interface ISummaryReports
    {
        IEnumerable<KeyValuePair<string, decimal>> ProjectSummaryValues();
        IEnumerable<FunctionArea> AreaByFunction();

        IEnumerable<AreaAndRoomCountForGroup> AreaAndRoomCountByGroup();

        IEnumerable<UserActivity> GetUserActivities();

        IEnumerable<UniqueLogin> GetUniqueLogins(int numberOfDays);

        IEnumerable<RdsStatusType> GetRdsStatusSummary();

        IEnumerable<EquipmentListUsageStatus> GetEquipmentListUsageStatus();
    }
}
