namespace Desktop.Common.Events
{
    /// <summary>
    /// Asks for the log window of one entity (LogType and its id), or of all entries (NONE, 0).
    /// </summary>
    public sealed class RequestLogDialog
    {
        public RequestLogDialog(LogType logType, int entityId)
        {
            LogType = logType;
            EntityId = entityId;
        }

        public LogType LogType { get; }
        public int EntityId { get; }
    }
}
