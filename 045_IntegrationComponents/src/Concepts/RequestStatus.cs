namespace Integration.Components.Concepts
{
    /// <summary>
    /// Whether a requested item was found. Unknown is 0, the default value.
    /// </summary>
    public enum RequestStatus
    {
        Unknown = 0,
        Missing = 1,
        Existing = 2
    }
}
