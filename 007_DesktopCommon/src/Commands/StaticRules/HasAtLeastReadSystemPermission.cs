using Domain;

namespace Desktop.Common.Commands.StaticRules
{
    /// <summary>
    /// Requires at least read rights on systems. Captured at construction.
    /// </summary>
    public class HasAtLeastReadSystemPermission : IStaticPermissionCheck
    {
        public HasAtLeastReadSystemPermission(IUserPermission user)
        {
            HasPermission = user.SystemRights.HasReadPermission();
        }

        public bool HasPermission { get; }
    }
}
