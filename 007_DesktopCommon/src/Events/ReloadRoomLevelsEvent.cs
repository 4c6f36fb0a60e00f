namespace Desktop.Common.Events
{
    /// <summary>
    /// Published when the room level trees must be read again.
    /// </summary>
    public class ReloadRoomLevelsEvent
    {
    }
}
