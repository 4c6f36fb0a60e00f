/*
 * Turns room filter changes into occurrence filters. The constructor subscribes to the room
 * manager's RoomFilterChanged. On each change, a DbFilter for occurrences whose Room is in the
 * room filter is fired through this class's own WeakEvent.
 */
using System;
using Desktop.Common.FilterConditions;
using Domain;
using Frontend.Infrastructure;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;

namespace Desktop.Rooms.Occurrences {
	public class OccurrencesInRoomListFilterCondtionManager : IOccurrencesInRoomListFilterCondtionManager {
		private readonly IRoomListFilterConditionManager roomListFilterConditionManager;

		public OccurrencesInRoomListFilterCondtionManager(IRoomListFilterConditionManager roomListFilterConditionManager) {
			this.roomListFilterConditionManager = roomListFilterConditionManager;
			RoomFilterChanged = new WeakEvent<DbFilter>();
			this.roomListFilterConditionManager.RoomFilterChanged += OnRoomFilterChanged;
		}

		public WeakEvent<DbFilter> RoomFilterChanged { get; set; }

		private void OnRoomFilterChanged(DbFilter roomFilter) {
			GC.KeepAlive(roomListFilterConditionManager);
			// The room filter is nested as a subquery on each occurrence's Room.
			var occurrenceFilter = DbFilter.For<Occurrence>(w => w.Where(o => o.Room).In(roomFilter));
			RoomFilterChanged.Fire(occurrenceFilter);
		}
	}
}
