namespace Desktop.Common.Events
{
    /// <summary>
    /// Published when the occurrence lists must be read again; ForceRefresh reloads a list even
    /// when it shows the same kind of items as before.
    /// </summary>
    public class RefreshOccurrencesEvent
    {
        public RefreshOccurrencesEvent(bool forceRefresh)
        {
            ForceRefresh = forceRefresh;
        }

        public bool ForceRefresh { get; }
    }
}
