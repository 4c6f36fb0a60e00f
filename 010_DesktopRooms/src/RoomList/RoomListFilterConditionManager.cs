/*
 * Relays room filter updates from the perspective filter condition manager to its own weak event,
 * so list code can subscribe to this manager rather than to the perspective one.
 */
using Frontend.Infrastructure;
using Desktop.Common.FilterConditions;
using Infrastructure.Notification;
using Infrastructure.ORM;
using System;

namespace Desktop.Rooms.RoomList
{
    public class RoomListFilterConditionManager : IRoomListFilterConditionManager, IListFilterConditionManager
    {
        private readonly IPerspectiveFilterConditionManager perspectiveFilterConditionManager;

        public RoomListFilterConditionManager(IPerspectiveFilterConditionManager perspectiveFilterConditionManager)
        {
            this.perspectiveFilterConditionManager = perspectiveFilterConditionManager;
            // The event is created before the subscription below, because the handler calls Fire
            // on it as soon as an update arrives.
            RoomFilterChanged = new WeakEvent<DbFilter>();
            this.perspectiveFilterConditionManager.RoomFilterUpdated += OnRoomFilterChanged;
        }

        public WeakEvent<DbFilter> RoomFilterChanged { get; set; }

        private void OnRoomFilterChanged(DbFilter dbFilter)
        {
            // Referencing the injected manager here keeps it from being collected before the event
            // is fired.
            GC.KeepAlive(perspectiveFilterConditionManager);
            RoomFilterChanged.Fire(dbFilter);
        }
    }
}
