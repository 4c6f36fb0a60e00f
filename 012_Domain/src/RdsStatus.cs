namespace Domain
{
    /// <summary>
    /// How a room data sheet came about; zero means no status.
    /// </summary>
    public enum RDSStatus
    {
        None = 0,
        Unique = 1,
        Template = 2,
        Derived = 3,
        Copied = 4,
    }
}
