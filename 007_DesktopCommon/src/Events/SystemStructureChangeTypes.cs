namespace Desktop.Common.Events
{
    /// <summary>
    /// Which change was made to a system's members.
    /// </summary>
    public enum SystemStructureChangeTypes
    {
        MemberAdded,

        MemberRemoved,

        // The names the commands give the same change:
        NewSystemMember = MemberAdded,

        Connect = MemberAdded
    }
}
