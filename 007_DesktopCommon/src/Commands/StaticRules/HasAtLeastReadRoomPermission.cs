using Domain;

namespace Desktop.Common.Commands.StaticRules
{
    /// <summary>
    /// Requires at least read rights on rooms. Captured at construction.
    /// </summary>
    public class HasAtLeastReadRoomPermission : IStaticPermissionCheck
    {
        public HasAtLeastReadRoomPermission(IUserPermission user)
        {
            HasPermission = user.RoomRights.HasReadPermission();
        }

        public bool HasPermission { get; }
    }
}
