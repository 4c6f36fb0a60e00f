namespace Desktop.Rooms
{
    /// <summary>
    /// Published when the room template list must be read again (after a room template import or
    /// update from Excel).
    /// </summary>
    public class RefreshRoomTemplatesEvent
    {
    }

    /// <summary>
    /// Published when the room group tree must read the room group types again.
    /// </summary>
    public class ReloadRoomGroupTypesEvent
    {
    }
}
