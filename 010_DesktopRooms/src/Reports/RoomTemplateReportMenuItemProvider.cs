/*
 * Builds the standard-room report menu in the same way as the room report menu, but the submenus
 * offer only two filters: the selected room templates and the selected room groups. GetMenuItems
 * loads the user's reports, keeps those with a flag number, and orders them with built-in reports
 * first and then by parent id. It reads both selections once and hands them to
 * CreateMenuItemsForReport for each report. Each submenu holds an all-standard-rooms entry, one
 * entry per supported non-empty selection, and an option-window entry with the combined
 * parameters.
 */
namespace Desktop.Rooms.Reports
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using Desktop.Common.Reports;
    using Desktop.Common.Toolbar.Controls;
    using Domain;
    using Domain.Services.Reports;
    using Frontend.Infrastructure.Notification;

    internal class RoomTemplateReportMenuItemProvider : MenuItemProviderBase, IRoomTemplateReportMenuItemProvider
    {
        private const string BuiltInReportIcon = "ExportPdfColor32";
        private const string CustomReportIcon = "ExportPdfBlack32";
        private readonly Mediator scope;
        private readonly IRoomTemplateReports reportRepository;
        private readonly IReportGenerator reportGenerator;
        private readonly IShowReportOptionWindow showOptionWindow;
        private readonly IUserIdentity userIdentity;
        private readonly IUserPermission userPermission;

        public RoomTemplateReportMenuItemProvider(
            Mediator scope, 
            IRoomTemplateReports reportRepository,
            IReportGenerator reportGenerator,
            IShowReportOptionWindow showOptionWindow,
            IUserIdentity userIdentity,
            IUserPermission userPermission)
        {
            this.scope = scope;
            this.reportRepository = reportRepository;
            this.reportGenerator = reportGenerator;
            this.showOptionWindow = showOptionWindow;
            this.userIdentity = userIdentity;
            this.userPermission = userPermission;
        }

        /// <summary>
        /// Visibility and enablement are constant; when there are no reports the menu is simply
        /// empty.
        /// </summary>
        public override bool CanBeVisible
        {
            get
            {
                return true;
            }
        }

        public override bool IsEnabled
        {
            get
            {
                return true;
            }
        }

        protected override IList<object> GetMenuItems()
        { 
            // The reports are fetched per user name and permission on every call and materialised
            // once for both the emptiness check and the sort.
            var reports = this.reportRepository.GetReports(this.userIdentity.UserName, this.userPermission).ToList();
            if (!reports.Any())
            {
                return new List<object>();
            }

            var menuItems = new List<object>();
            // Ordering puts built-in reports first and then groups by ParentId, which is what lets
            // the loop below place separators at each change of parent.
            var sortedReportsWithFLag = reports
                .Where(report => !string.IsNullOrEmpty(report.FlagNumber))
                .OrderByDescending(report => report.BuiltIn)
                .ThenBy(report => report.ParentId);

            // Both selections are read once and reused for every report, so all submenus see the
            // same selection.
            var roomTemplates = this.scope.For<RoomTemplate>().Selection.Get();
            var roomGroups = this.scope.For<RoomGroup>().Selection.Get();

            int? previousReportLocationType = null;
            foreach (var report in sortedReportsWithFLag)
            {
                // A null previous value suppresses a separator before the first entry; afterwards
                // any change of ParentId inserts one, including the change from the last built-in
                // report to the first custom one.
                if (previousReportLocationType != null && previousReportLocationType != report.ParentId)
                {
                    menuItems.Add(new SeparatorViewModel());
                }

                menuItems.Add(new ReportViewModel(report.Name, "export_and_report", this.GetIcon(report), this.CreateMenuItemsForReport(report, roomTemplates, roomGroups)));
                previousReportLocationType = report.ParentId;
            }

            return menuItems;
        }

        /// <summary>
        /// Entry order in the returned list is fixed: all standard rooms, then selected templates,
        /// then selected groups, then the option window.
        /// </summary>
        private IEnumerable<object> CreateMenuItemsForReport(Report report, ReadOnlyCollection<RoomTemplate> roomTemplates, ReadOnlyCollection<RoomGroup> roomGroups)
        {
            if (string.IsNullOrEmpty(report.FlagNumber))
            {
                return new List<object>();   
            }

            IList<object> reports = new List<object>();

            var reportFilters = this.reportRepository.GetReportFilters(report.FlagNumber);
            // A null filter description gives an empty submenu while the report entry itself
            // remains.
            if (reportFilters == null)
            {
                return new List<object>();
            }

            var reportUriParameters = new StringBuilder();

            reports.Add(new ReportGeneratorViewModel(report.Id, string.Empty, Languages.Language.GetLang("LANG_ALL_STANDARD_ROOMS"), this.reportGenerator));

            if (reportFilters.HasRoomTemplateFilter && roomTemplates.Any())
            {
                // Guarded by Any because Aggregate without a seed throws on an empty sequence; the
                // template numbers are sent as "&room-number=", joined with ", ".
                var roomTemplateNames = roomTemplates.Select(room => room.RoomFunctionNumber).Aggregate((acc, next) => acc + ", " + next);
                var urlToRoomTemplate = "&room-number=" + roomTemplateNames;
                reports.Add(
                    new ReportGeneratorViewModel(report.Id, urlToRoomTemplate, Languages.Language.GetLang("LANG_ONLY_SELECTED_STANDARD_ROOMS"), this.reportGenerator));
                reportUriParameters.Append(urlToRoomTemplate);
            }

            if (reportFilters.HasRoomGroupFilter && roomGroups.Any())
            {
                // Only the first selected group's type name is used for the zone type parameter.
                var selectedRoomGroupType = roomGroups.First().GroupType.Name;
                var roomGroupNames = roomGroups.Select(roomGroup => roomGroup.Name).Aggregate((acc, next) => acc + ", " + next);
                var urlToRoomGroup = "&zone-selection=" + roomGroupNames + "&zone-type-selection=" + selectedRoomGroupType;
                reports.Add(
                    new ReportGeneratorViewModel(report.Id, urlToRoomGroup, Languages.Language.GetLang("LANG_ONLY_SELECTED_ROOM_GROUP"), this.reportGenerator));
                reportUriParameters.Append(urlToRoomGroup);
            }

            // Receives the concatenation of all fragments added above, or an empty string when no
            // filter applied.
            reports.Add(new ShowOptionWindowViewModel(this.showOptionWindow, report.Id, reportUriParameters.ToString()));
            return reports;
        }

        private string GetIcon(Report report)
        {
            return report.BuiltIn ? BuiltInReportIcon : CustomReportIcon;
        }
    }
}
