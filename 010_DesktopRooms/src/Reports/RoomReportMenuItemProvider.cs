/*
 * Builds the room report menu: each report the current user may see that has a flag number becomes
 * one entry, with a submenu of ways to run it against the current room-level, room, room-group and
 * room-group-type selections. GetMenuItems loads and sorts the reports, reads the four selections
 * once and passes them to CreateMenuItemsForReport for every report. That method asks the
 * repository which filters the report supports and turns each supported, non-empty selection into
 * a query-string fragment. Separators split the list wherever the parent id changes.
 */
namespace Desktop.Rooms.Reports
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using Desktop.Common.Reports;
    using Desktop.Common.Toolbar.Controls;
    using Domain;
    using Domain.Services.Reports;
    using Frontend.Infrastructure.Notification;

    internal class RoomReportMenuItemProvider : MenuItemProviderBase, IRoomReportMenuItemProvider
    {
        private const string BuiltInReportIcon = "ExportPdfColor32";
        private const string CustomReportIcon = "ExportPdfBlack32";
        private readonly Mediator scope;
        private readonly IRoomReports reportRepository;
        private readonly IReportGenerator reportGenerator;
        private readonly IShowReportOptionWindow showOptionWindow;
        private readonly IUserIdentity userIdentity;
        private readonly IUserPermission userPermission;

        public RoomReportMenuItemProvider(
            Mediator scope, 
            IRoomReports reportRepository,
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
        /// This provider never hides or disables itself; with no reports GetMenuItems simply
        /// returns an empty list.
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
            // Reports are fetched for the current user name and permission on every call, and
            // ToList makes the Any check and the later sort work on one snapshot.
            var reports = this.reportRepository.GetReports(this.userIdentity.UserName, this.userPermission).ToList();
            if (!reports.Any())
            {
                return new List<object>();
            }

            IList<object> menuItems = new List<object>();

            // Reports without a flag number are dropped because their filters are looked up by it.
            // Built-in reports come first, then each group is ordered by ParentId, so built-in
            // reports with parents 1 and 2 and a custom one with parent 1 sort as 1, 2, 1.
            var sortedReportsWithFLag = reports
                .Where(report => !string.IsNullOrEmpty(report.FlagNumber))
                .OrderByDescending(report => report.BuiltIn)
                .ThenBy(report => report.ParentId);

            // Selections are read once here and shared by every report's submenu, so all entries
            // reflect the same selection state.
            var roomLevels = this.scope.For<RoomLevel>().Selection.Get();
            var rooms = this.scope.For<Room>().Selection.Get();
            var roomGroups = this.scope.For<RoomGroup>().Selection.Get();
            var roomGroupTypes = this.scope.For<RoomGroupType>().Selection.Get();

            // Starts as null so no separator is placed before the first entry.
            int? previousReportLocationType = null;
            foreach (var report in sortedReportsWithFLag)
            {
                // A separator is added whenever the parent id differs from the previous entry's;
                // the 1, 2, 1 example gives two separators, because the built-in and custom groups
                // are not merged.
                if (previousReportLocationType != null && previousReportLocationType != report.ParentId)
                {
                    menuItems.Add(new SeparatorViewModel());
                }

                // The submenu is built now rather than on opening, so the repository's filter
                // lookup runs once per report each time the menu is produced.
                menuItems.Add(new ReportViewModel(report.Name, "export_and_report", this.GetIcon(report), this.CreateMenuItemsForReport(report, roomLevels, rooms, roomGroups, roomGroupTypes)));
                previousReportLocationType = report.ParentId;
            }

            return menuItems;
        }

        /// <summary>
        /// The submenu starts with an entry that runs the report on all rooms with no parameters.
        /// One entry follows for each supported filter with a non-empty selection, and an
        /// option-window entry comes last with every fragment appended so far.
        /// </summary>
        private IEnumerable<object> CreateMenuItemsForReport(Report report, ReadOnlyCollection<RoomLevel> roomLevels, ReadOnlyCollection<Room> rooms, ReadOnlyCollection<RoomGroup> roomGroups, ReadOnlyCollection<RoomGroupType> roomGroupTypes)
        {
            if (string.IsNullOrEmpty(report.FlagNumber))
            {
                return new List<object>();   
            }

            IList<object> reports = new List<object>();

            var reportFilters = this.reportRepository.GetReportFilters(report.FlagNumber);
            // With no filter description the submenu is empty, but the report entry itself is
            // still shown.
            if (reportFilters == null)
            {
                return new List<object>();
            }

            // Collects every fragment so the option window starts with all current selections
            // combined, e.g. "&room-number=1.01, 1.02&room-level-id=3".
            var reportUriParameters = new StringBuilder();

            reports.Add(new ReportGeneratorViewModel(report.Id, string.Empty, Languages.Language.GetLang("LANG_ALL_ROOMS"), this.reportGenerator));

            // The Any check is required because Aggregate without a seed throws on an empty
            // sequence. Values are joined with ", ", so rooms 1.01 and 1.02 give
            // "&room-number=1.01, 1.02".
            if (reportFilters.HasRoomFilter && rooms.Any())
            {
                var roomNumbers = rooms.Select(room => room.RoomFunctionNumber).Aggregate((acc, next) => acc + ", " + next);
                var urlToRoom = "&room-number=" + roomNumbers;
                reports.Add(
                    new ReportGeneratorViewModel(report.Id, urlToRoom, Languages.Language.GetLang("LANG_ONLY_SELECTED_ROOMS"), this.reportGenerator));
                reportUriParameters.Append(urlToRoom);
            }

            if (reportFilters.HasRoomLevelFilter && roomLevels.Any())
            {
                // Ids are formatted with the invariant culture so the query text does not depend
                // on the user's locale.
                var roomLevelIds = roomLevels.Select(roomLevel => roomLevel.Id.ToString(CultureInfo.InvariantCulture)).Aggregate((acc, next) => acc + ", " + next);
                var urlToRoomLevel = "&room-level-id=" + roomLevelIds;
                reports.Add(
                    new ReportGeneratorViewModel(report.Id, urlToRoomLevel, Languages.Language.GetLang("LANG_ONLY_SELECTED_ROOM_LEVEL"), this.reportGenerator));
                reportUriParameters.Append(urlToRoomLevel);
            }

            if (reportFilters.HasRoomGroupFilter && roomGroups.Any())
            {
                // The type name is taken from the first selected group only, even when several
                // groups are selected.
                var selectedRoomGroupType = roomGroups.First().GroupType.Name;
                var roomGroupNames = roomGroups.Select(roomGroup => roomGroup.Name.ToString(CultureInfo.InvariantCulture)).Aggregate((acc, next) => acc + ", " + next);
                var urlToRoomGroup = "&zone-selection=" + roomGroupNames + "&zone-type-selection=" + selectedRoomGroupType;
                reports.Add(
                    new ReportGeneratorViewModel(report.Id, urlToRoomGroup, Languages.Language.GetLang("LANG_ONLY_SELECTED_ROOM_GROUP"), this.reportGenerator));
                reportUriParameters.Append(urlToRoomGroup);
            }

            if (reportFilters.HasRoomGroupTypeFilter && roomGroupTypes.Any())
            {
                var roomGroupTypeNames = roomGroupTypes.Select(roomGroupType => roomGroupType.Name.ToString(CultureInfo.InvariantCulture)).Aggregate((acc, next) => acc + ", " + next);
                var urlToRoomGroupType = "&zone-type-selection=" + roomGroupTypeNames;
                reports.Add(
                    new ReportGeneratorViewModel(report.Id, urlToRoomGroupType, Languages.Language.GetLang("LANG_ONLY_SELECTED_ROOM_GROUP_TYPE"), this.reportGenerator));
                reportUriParameters.Append(urlToRoomGroupType);
            }

            // Always added last, even when no filter applied, in which case it gets an empty
            // parameter string.
            reports.Add(new ShowOptionWindowViewModel(this.showOptionWindow, report.Id, reportUriParameters.ToString()));
            return reports;
        }

        private string GetIcon(Report report)
        {
            return report.BuiltIn ? BuiltInReportIcon : CustomReportIcon;
        }
    }
}
