/*
 * Passes when the user holds at least limited rights on default equipment, as read once when the
 * check is constructed.
 */
using Domain;

namespace Desktop.Common.Commands.StaticRules
{
    public class HasAtLeastLimitedDefaultEquipmentPermission : IStaticPermissionCheck
    {
        public HasAtLeastLimitedDefaultEquipmentPermission(IUserPermission userPermission)
        {
            this.HasPermission = userPermission.DefaultEquipmentRights.HasLimitedPermission();
        }

        public bool HasPermission { get; }
    }
}
