/*
 * Passes when the user can at least read equipment; the result is fixed when the check is created.
 */
using Domain;

namespace Desktop.Common.Commands.StaticRules
{
    public class HasAtLeastReadEquipmentPermission : IStaticPermissionCheck
    {
        public HasAtLeastReadEquipmentPermission(IUserPermission user)
        {
            this.HasPermission = user.EquipmentRights.HasReadPermission();
        }

        public bool HasPermission { get; }
    }
}
