using Domain;

namespace Desktop.Common.Commands.StaticRules
{
    /// <summary>
    /// Requires at least limited rights on rooms. Captured at construction.
    /// </summary>
    public class HasAtLeastLimitedRoomPermission : IStaticPermissionCheck
    {
        public HasAtLeastLimitedRoomPermission(IUserPermission user)
        {
            HasPermission = user.RoomRights.HasLimitedPermission();
        }

        public bool HasPermission { get; }
    }
}
