/*
 * Passes when the user has write rights on systems, evaluated once in the constructor.
 */
using Domain;

namespace Desktop.Common.Commands.StaticRules
{
    public class HasAtLeastWriteSystemPermission : IStaticPermissionCheck
    {
        public HasAtLeastWriteSystemPermission(IUserPermission userPermission)
        {
            HasPermission = userPermission.SystemRights.HasWritePermission();
        }

        public bool HasPermission { get; }
    }
}
