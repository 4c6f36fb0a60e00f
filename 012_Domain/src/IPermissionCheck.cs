namespace Domain
{
    /// <summary>
    /// An entity that decides itself whether a user may change it.
    /// </summary>
    public interface IPermissionCheck
    {
        bool IsReadOnly(IUserPermission permission);
    }
}
