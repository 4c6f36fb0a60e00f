/*
 * Extends the list filter condition manager with a weak event that carries a DbFilter for the room
 * filter.
 */
using Desktop.Common.FilterConditions;
using Frontend.Infrastructure;
using Infrastructure.Notification;
using Infrastructure.ORM;

namespace Desktop.Rooms.Occurrences
{
    public interface IOccurrencesInRoomListFilterCondtionManager : IListFilterConditionManager 
    {
        WeakEvent<DbFilter> RoomFilterChanged { get; set; }
    }
}
