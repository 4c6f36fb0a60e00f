namespace Desktop.Common.Events
{
    /// <summary>
    /// Published when the room group tree's group types must be read again (its reload command).
    /// </summary>
    public class ReloadRoomGroupTypesEvent
    {
    }
}
