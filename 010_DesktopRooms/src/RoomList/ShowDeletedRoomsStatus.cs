/*
 * Holds whether deleted rooms are shown, alongside a weak event; setting the flag does not fire
 * that event.
 */
using Infrastructure.Notification;

namespace Desktop.Rooms.RoomList
{
    public class ShowDeletedRoomsStatus : IShowDeletedRoomsStatus
    {
        public ShowDeletedRoomsStatus()
        {
            ShowDeletedRoomsChanged = new WeakEvent();
        }

        public WeakEvent ShowDeletedRoomsChanged { get; set; }

        public bool ShowDeletedRooms { get; set; }
    }
}
