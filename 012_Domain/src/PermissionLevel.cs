namespace Domain
{
    /// <summary>
    /// Lower values grant more access; Error at zero marks an unset or failed level.
    /// </summary>
    public enum PermissionLevel
    {
        Error = 0,
        Unspecified = Error,
        Write = 1,
        Editor = Write,
        Modify = Write,
        Edit = Write,
        ReadWrite = Write,
        ReadAndWrite = Write,
        RW = Write,
        Full = Write,
        Project = Write,
        Limited = 2,
        LimitedWrite = Limited,
        Read = 3,
        // The dialogs' default level (the classification pick: ILegacyDialog's default, the twin providers pass Read).
        Standard = Read,
        Normal = Read,
        ReadOnly = Read,
        ReadPermission = Read,
        Use = Read,
        None = 4,
        Undefined = None,
        NoAccess = None,
        NoPermission = None,
        Hidden = None,
        Hide = None
    }
}
