/*
 * Selects room template reports a user may run from the item cache, and maps their flag numbers to
 * template and room group filter settings. A report is listed only when all of these hold: its
 * flag is a map key, its module is room and the user has room read rights, and the user is an
 * admin, the report is shared or its creator matches the user ordinally. Its StaticChoices must
 * also pass the template checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;

namespace Domain.Services.Reports
{
	public class RoomTemplateReportFilters
	{
		public bool HasRoomTemplateFilter { get; set; }
		public bool HasRoomGroupFilter { get; set; }
	}

	public class RoomTemplateReports : IRoomTemplateReports
    {
        private readonly IItemCache itemCache;

        /// <summary>
        /// Flags 12 and 99 map to all-false filters, the same result as an unknown flag, but
        /// because they are keys, reports with those flags can still be listed.
        /// </summary>
        private static readonly Dictionary<string, RoomTemplateReportFilters> FlagFiltersMap =
			new Dictionary<string, RoomTemplateReportFilters>(StringComparer.Ordinal)
			{
				{ "12", new RoomTemplateReportFilters() },
				{ "31", new RoomTemplateReportFilters {HasRoomTemplateFilter = true, HasRoomGroupFilter = true}},
				{ "44", new RoomTemplateReportFilters {HasRoomTemplateFilter = true}},
				{ "46", new RoomTemplateReportFilters {HasRoomTemplateFilter = true}},
				{ "47", new RoomTemplateReportFilters {HasRoomTemplateFilter = true}},
				{ "54", new RoomTemplateReportFilters {HasRoomTemplateFilter = true, HasRoomGroupFilter = true}},
				{ "55", new RoomTemplateReportFilters {HasRoomTemplateFilter = true}},
				{ "80", new RoomTemplateReportFilters {HasRoomTemplateFilter = true, HasRoomGroupFilter = true}},
				{ "88", new RoomTemplateReportFilters {HasRoomTemplateFilter = true, HasRoomGroupFilter = true}},
				{ "90", new RoomTemplateReportFilters {HasRoomTemplateFilter = true}},
				{ "95", new RoomTemplateReportFilters {HasRoomTemplateFilter = true}},
				{ "98", new RoomTemplateReportFilters {HasRoomTemplateFilter = true}},
				{ "99", new RoomTemplateReportFilters() }
			};

		public RoomTemplateReports(IItemCache itemCache)
        {
            this.itemCache = itemCache;
        }

        public IList<Report> GetReports(string username, IUserPermission userPermission)
		{
			var flagNumbers = FlagFiltersMap.Keys;
			var modules = userPermission.RoomRights.HasReadPermission() ? new List<string> { "room" } : Enumerable.Empty<string>();

            // StaticChoices must contain item=template and must contain neither template=S nor
            // dependent=rst, each checked as an ordinal substring match.
            return itemCache.Items<Report>()
                .Where(report => flagNumbers.Contains(report.FlagNumber) && modules.Contains(report.Module))
                .Where(report => userPermission.IsAdmin || report.Shared || report.CreatedBy.OrdinalEquals(username))
				.Where(report => 
					report.StaticChoices.Contains("item=template", StringComparison.Ordinal) && 
					!report.StaticChoices.Contains("template=S", StringComparison.Ordinal) && 
					!report.StaticChoices.Contains("dependent=rst", StringComparison.Ordinal))
				.OrderBy(report => report.Name)
				.ToList();
		}

		public RoomTemplateReportFilters GetReportFilters(string reportFlagNo)
		{
			// Known flags return the shared static instance, and unknown flags get a new instance
			// with both filters false.
			return FlagFiltersMap.ContainsKey(reportFlagNo)
				? FlagFiltersMap[reportFlagNo]
				: new RoomTemplateReportFilters();
		}
	}
}
