namespace Domain.Services.Rooms
{
    using Domain;

    /// <summary>
    /// Declares finding the RoomFunctionStructureName for a RoomLevel itself or for its child
    /// level.
    /// </summary>
    public interface IRoomFunctionNameLocator
    {
        RoomFunctionStructureName FindRoomLevelNameForChildLevel(RoomLevel level);
        RoomFunctionStructureName FindRoomLevelNameForLevel(RoomLevel level);
    }
}
