namespace Desktop.Common.Events
{
    /// <summary>
    /// Published when the room function tree must be read again (its reload command, a room level
    /// import).
    /// </summary>
    public class ReloadRoomLevelTreeEvent
    {
    }
}
