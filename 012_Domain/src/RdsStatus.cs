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
        // 010's RDS panes and commands, 009's room-data tree: no data sheet ("some rooms do not have RDS",
        // leaves are rooms above it), the template's sheet (paired with Derived as "derived or from
        // template"; saved on the template), the derived sheet whose overwritten values are shown.
        NoRDS = None,
        NotNil = None,
        No = None,
        FromTemplate = Template,
        HasRDSWithOverwrittenData = Derived,
    }
}
