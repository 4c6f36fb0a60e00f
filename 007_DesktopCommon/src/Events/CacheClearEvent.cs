namespace Desktop.Common.Events
{
    /// <summary>
    /// Asks the listeners to drop the caches named by EventType (flags).
    /// </summary>
    public sealed class CacheClearEvent
    {
        /// <summary>
        /// Empties every cache (EventType All), as the user's "clear cache" does.
        /// </summary>
        public static readonly CacheClearEvent Empty = new CacheClearEvent(CacheClearEventType.All);

        private CacheClearEvent(CacheClearEventType eventType)
        {
            EventType = eventType;
        }

        public CacheClearEventType EventType { get; }

        public static CacheClearEvent GetEvent(CacheClearEventType eventType)
        {
            return eventType == CacheClearEventType.All ? Empty : new CacheClearEvent(eventType);
        }
    }
}
