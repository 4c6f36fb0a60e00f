/*
 * Selects the room-module reports a user may run from the item cache, and gives, for each report
 * flag number, the set of room filters that applies. The static map drives both tasks: its keys
 * decide which flag numbers are listed, and its values are the filter sets returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.Reports
{
	public class RoomReportFilters
	{
		public bool HasRoomLevelFilter { get; set; }
		public bool HasRoomFilter { get; set; }
		public bool HasRoomGroupFilter { get; set; }
		public bool HasRoomGroupTypeFilter { get; set; }
    }

	public class RoomReports : IRoomReports
	{
        private readonly IItemCache itemCache;

        /// <summary>
        /// Keys are compared ordinally. For example, flags 35 and 71 use only the room level
        /// filter, and flag 87 uses only the room group type filter.
        /// </summary>
        private static readonly Dictionary<string, RoomReportFilters> FlagCommandsMap =
			new Dictionary<string, RoomReportFilters>(StringComparer.Ordinal)
			{
				{"17", new RoomReportFilters { HasRoomLevelFilter = true, HasRoomFilter = true, HasRoomGroupFilter = true }},
				{"18", new RoomReportFilters { HasRoomLevelFilter = true, HasRoomGroupFilter = true}},
				{"19", new RoomReportFilters { HasRoomLevelFilter = true, HasRoomFilter = true, HasRoomGroupFilter = true}},
				{"25", new RoomReportFilters { HasRoomLevelFilter = true, HasRoomFilter = true, HasRoomGroupFilter = true}},
				{"27", new RoomReportFilters { HasRoomLevelFilter = true, HasRoomFilter = true, HasRoomGroupFilter = true }},
				{"35", new RoomReportFilters { HasRoomLevelFilter = true }},
				{"71", new RoomReportFilters { HasRoomLevelFilter = true }},
				{"87", new RoomReportFilters {HasRoomGroupTypeFilter = true }},
				{"88", new RoomReportFilters {HasRoomGroupFilter = true}},
				{"94", new RoomReportFilters { HasRoomLevelFilter = true, HasRoomFilter = true }}
			};

		public RoomReports(IItemCache itemCache)
        {
            this.itemCache = itemCache;
        }

        public IList<Report> GetReports(string username, IUserPermission userPermission)
		{
			var flagNumbers = FlagCommandsMap.Keys;
			// Without room read permission the module list is empty, so no report passes the
			// filter.
			var modules = userPermission.RoomRights.HasReadPermission() ? new List<string> { "room" } : Enumerable.Empty<string>();

			return itemCache.Items<Report>()
				.Where(report =>
					flagNumbers.Contains(report.FlagNumber) && 
					report.Id != 1 && 
					modules.Contains(report.Module) && 
					(userPermission.IsAdmin ||
					report.Shared ||
					report.CreatedBy == username))
				.OrderBy(report => report.Name)
				.ToList();
		}

		public RoomReportFilters GetReportFilters(string reportFlagNo)
		{
			// A known flag returns the shared static instance, whose setters are public, so
			// changes made by a caller affect later lookups. An unknown flag gets a new instance
			// with every filter false.
			return FlagCommandsMap.ContainsKey(reportFlagNo)
				? FlagCommandsMap[reportFlagNo]
				: new RoomReportFilters();
		}
	}
}
