/*
 * Holds the show-deleted-rooms flag and a weak event for its changes.
 */
using Infrastructure.Notification;

namespace Desktop.Rooms.RoomList
{
    public interface IShowDeletedRoomsStatus
    {
        WeakEvent ShowDeletedRoomsChanged { get; set; }
        bool ShowDeletedRooms { get; set; }
    }
}
