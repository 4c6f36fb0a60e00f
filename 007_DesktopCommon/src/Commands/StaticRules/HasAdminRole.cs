/*
 * Passes when the user is an admin; the flag is read once, at construction.
 */
using Domain;

namespace Desktop.Common.Commands.StaticRules
{
    public class HasAdminRole : IStaticPermissionCheck
    {
        public HasAdminRole(IUserPermission user)
        {
            HasPermission = user.IsAdmin;
        }

        public bool HasPermission { get; }
    }
}
