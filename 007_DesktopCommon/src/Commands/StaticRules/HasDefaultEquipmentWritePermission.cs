/*
 * Passes when the user has write rights on default equipment, as read once at construction.
 */
using Domain;

namespace Desktop.Common.Commands.StaticRules
{
    public class HasDefaultEquipmentWritePermission : IStaticPermissionCheck
    {
        public HasDefaultEquipmentWritePermission(IUserPermission user)
        {
            HasPermission = user.DefaultEquipmentRights.HasWritePermission();
        }

        public bool HasPermission { get; }
    }
}
