/*
 * Shows the room name editor dialog, then clears the cached room names, room name descriptions and
 * drawing names so that later reads are not served the old entries. If Room is the focused entity
 * type and rooms are selected, the current selection is set again with the same rooms. The command
 * requires write room permission.
 */
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Frontend.Infrastructure.Notification;
using Domain;
using Languages;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Rooms.Commands
{
    public sealed class OpenRoomNameEditorDialogCommand : DesktopCommand
    {
        public override string Title { get; } = Language.GetLang("LANG_ROOM_NAME_EDITOR");

        private readonly IItemCache itemCache;
        private readonly IUserPermission userPermission;
        
        public OpenRoomNameEditorDialogCommand(
            Mediator scope, 
            IItemCache itemCache,
            IUserPermission userPermission)
            : base(scope)
        {
            this.itemCache = itemCache;
            this.userPermission = userPermission;
        }

        protected override System.Collections.Generic.IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions() =>
            new Desktop.Common.Commands.IStaticPermissionCheck[] { new Desktop.Common.Commands.StaticRules.HasAtLeastWriteRoomPermission(userPermission) };

        protected override void ExecuteCore(object parameter)
        {
            DialogRequest.ShowRoomNameEditor();

            // The caches are cleared after the dialog call, so names edited in the dialog are not
            // hidden behind entries cached earlier.
            itemCache.ClearCache<RoomName>();
            itemCache.ClearCache<RoomNameDescription>();
            itemCache.ClearCache<RoomDrawingName>();

            // The selection is reassigned only when Room is the focused entity type and the
            // selection is non-empty. Otherwise the command ends after clearing the caches.
            if (Scope.Focus.GetFocusedEntityType() == typeof(Room))
            {
                var rooms = Scope.For<Room>().Selection.Get();
                if (rooms.Any())
                {
                    Scope.For<Room>().Selection.Set(rooms);
                }
            }
        }

    }
}
