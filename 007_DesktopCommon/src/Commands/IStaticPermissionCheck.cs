namespace Desktop.Common.Commands
{
    /// <summary>
    /// A permission check that a command evaluates before it runs (see StaticPermissionChecks).
    /// </summary>
    public interface IStaticPermissionCheck : IPermissionCheck
    {
    }
}
