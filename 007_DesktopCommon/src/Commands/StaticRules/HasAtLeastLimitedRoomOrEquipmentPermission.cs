/*
 * Passes when the user has at least limited rights on rooms or on equipment. Either one suffices,
 * and the result is evaluated at construction.
 */
using Domain;

namespace Desktop.Common.Commands.StaticRules
{
    public class HasAtLeastLimitedRoomOrEquipmentPermission : IStaticPermissionCheck
    {
        public HasAtLeastLimitedRoomOrEquipmentPermission(IUserPermission user)
        {
            HasPermission = user.RoomRights.HasLimitedPermission() || user.EquipmentRights.HasLimitedPermission();
        }

        public bool HasPermission { get; }
    }
}
