/*
 * Wraps a Room for syncing; it is editable only when the current user's RoomRights rank above
 * PermissionLevel.Write.
 */
using Domain;

namespace Torvoza.Galtenix.Addins.Classes
{
    public class SyncableRoom : DbItemWrapper<Room>
    {
        public SyncableRoom(Room item) : base(item) { }

        public override bool IsEditable
        {
            get { return Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser.RoomRights > PermissionLevel.Write; }
        }
    }
}
