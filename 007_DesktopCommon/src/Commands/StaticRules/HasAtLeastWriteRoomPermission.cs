/*
 * Passes when the user has write rights on rooms; the value is fixed at construction.
 */
using Domain;

namespace Desktop.Common.Commands.StaticRules
{
    public class HasAtLeastWriteRoomPermission : IStaticPermissionCheck
    {
        public HasAtLeastWriteRoomPermission(IUserPermission user)
        {
            HasPermission = user.RoomRights.HasWritePermission();
        }

        public bool HasPermission { get; }
    }
}
