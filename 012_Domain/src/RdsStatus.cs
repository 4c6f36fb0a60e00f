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
        // Other names the callers use:
        NoRds = None,
        Standard = Template,
        NotProcessed = Template,
        Area_project = Template,
        Processed = Derived,
        Room_project = Derived,
        CopiedLocked = Copied,
    }
}
