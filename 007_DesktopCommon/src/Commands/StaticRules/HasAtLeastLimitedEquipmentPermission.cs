/*
 * Passes when the user has at least limited equipment rights, taken once at construction and not
 * refreshed afterwards.
 */
using Domain;

namespace Desktop.Common.Commands.StaticRules
{
    public class HasAtLeastLimitedEquipmentPermission : IStaticPermissionCheck
    {
        public HasAtLeastLimitedEquipmentPermission(IUserPermission userPermission)
        {
            this.HasPermission = userPermission.EquipmentRights.HasLimitedPermission();
        }

        public bool HasPermission { get; }
    }
}
