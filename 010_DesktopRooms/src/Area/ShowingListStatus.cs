/*
 * Tells which area list is shown: none, room groups or room levels.
 */
namespace Desktop.Rooms.Area
{
    internal enum ShowingListStatus
    {
        ShowingNoList = 0,
        ShowingRoomGroupList = 1,
        ShowingRoomLevelList = 2
    }
}
