namespace Desktop.Common.Events
{
    /// <summary>
    /// Published when the room lists must be read again.
    /// </summary>
    public class RefreshRoomsEvent
    {
    }
}
