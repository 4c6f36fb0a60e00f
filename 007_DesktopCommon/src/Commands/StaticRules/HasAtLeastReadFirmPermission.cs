/*
 * Passes when the user has at least read rights on firms, evaluated once in the constructor.
 */
using Domain;

namespace Desktop.Common.Commands.StaticRules
{
    public class HasAtLeastReadFirmPermission : IStaticPermissionCheck
    {
        public HasAtLeastReadFirmPermission(IUserPermission userPermission)
        {
            this.HasPermission = userPermission.FirmRights.HasReadPermission();
        }

        public bool HasPermission { get; }
    }
}
