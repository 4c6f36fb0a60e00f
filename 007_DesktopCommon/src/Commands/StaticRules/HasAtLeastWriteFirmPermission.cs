/*
 * Passes when the user has write rights on firms, as read once when the check is constructed.
 */
using Domain;

namespace Desktop.Common.Commands.StaticRules
{
    public class HasAtLeastWriteFirmPermission : IStaticPermissionCheck
    {
        public HasAtLeastWriteFirmPermission(IUserPermission userPermission)
        {
            this.HasPermission = userPermission.FirmRights.HasWritePermission();
        }

        public bool HasPermission { get; }
    }
}
