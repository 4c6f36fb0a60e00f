namespace Domain
{
    /// <summary>
    /// Lower values grant more access; Error at zero marks an unset or failed level.
    /// </summary>
    public enum PermissionLevel
    {
        Error = 0,
        Write = 1,
        Editor = Write,
        Limited = 2,
        LimitedWrite = Limited,
        Read = 3,
        None = 4,
        Undefined = None
    }
}
