/*
 * Holds the chosen room function structure depth filter and an event for its changes.
 */
using Domain;
using Infrastructure.Notification;

namespace Desktop.Rooms.Area.RoomLevels
{
    public interface ISelectedDepthFilterStatus
    {
        WeakEvent SelectedDepthFilterChanged { get; set; }
        RoomFunctionStructureName SelectedDepthFilter { get; set; }
    }
}
