/*
 * Passes when the user has write rights on equipment; the result is evaluated once, when the check
 * is constructed.
 */
using Domain;

namespace Desktop.Common.Commands.StaticRules
{
    public class HasAtLeastWriteEquipmentPermission : IStaticPermissionCheck
    {
        public HasAtLeastWriteEquipmentPermission(IUserPermission user)
        {
            HasPermission = user.EquipmentRights.HasWritePermission();
        }

        public bool HasPermission { get; }
    }
}
