/*
 * Decides whether a single room or a list of rooms may be dropped on a room level, and carries out
 * the drop. CanDrag always returns false, so this manager never starts a drag. CanDrop accepts
 * only rooms dropped on a RoomLevel, and only when no room is read-only and room rights equal
 * Edit. Drop repeats the type checks, asks the room level service whether the move is allowed, and
 * then lets admins choose copy, move or cancel in a dialog. All other users get a direct copy.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Dialogs;
using Domain;
using Domain.Services.Rooms;
using Frontend.Infrastructure;
using Frontend.WPF.DragAndDrop;
using Frontend.WPF.Services;
using Languages;

namespace Desktop.Rooms.Navigation
{
    internal class RoomLevelDragAndDropManager : IRoomLevelDragAndDropManager
    {
        private readonly IRoomLevelService roomLevelService;
        private readonly IUserPermission userPermission;
        private readonly IChooseAnOptionFromDialog chooseAnOptionFromDialog;
        private readonly IMessageBoxService messageBox;
        private readonly IMoveOrCopyRoomsToRoomLevel moveOrCopyRoomsToRoomLevel;

        public RoomLevelDragAndDropManager(IRoomLevelService roomLevelService, IUserPermission userPermission, IChooseAnOptionFromDialog chooseAnOptionFromDialog, IMessageBoxService messageBox, IMoveOrCopyRoomsToRoomLevel moveOrCopyRoomsToRoomLevel)
        {
            this.roomLevelService = roomLevelService;
            this.userPermission = userPermission;
            this.chooseAnOptionFromDialog = chooseAnOptionFromDialog;
            this.messageBox = messageBox;
            this.moveOrCopyRoomsToRoomLevel = moveOrCopyRoomsToRoomLevel;
        }

        public bool CanDrag(object dragSource)
        {
            // Tree items never become drag sources through this manager; it only judges and
            // handles drops.
            return false;
        }

        public bool CanDrop(object dragSource, object dropTarget)
        {
            // The source may be a single room or a list, so both casts are tried; both null means
            // it is neither.
            var roomsToMove = dragSource as IList<Room>;
            var roomToMove = dragSource as Room;

            if (roomsToMove == null && roomToMove == null)
            {
                return false;
            }

            if (!(dropTarget is RoomLevel))
            {
                return false;
            }

            // One read-only room in a list blocks the whole drop.
            if ((roomToMove != null && roomToMove.IsReadOnly(userPermission))
                || (roomsToMove != null && roomsToMove.Any(room => room.IsReadOnly(userPermission))))
            {
                return false;
            }

            // Only exactly Edit rights pass; any other level is refused.
            if (userPermission.RoomRights != PermissionLevel.Edit)
            {
                return false;
            }

            return true;
        }

        public void Drop(object dragSource, object dropTarget)
        {
            var roomsToMove = dragSource as IList<Room>;
            var roomToDrag = dragSource as Room;

            if (roomsToMove == null && roomToDrag == null)
            {
                return;
            }

            var roomLevel = dropTarget as RoomLevel;
            if (roomLevel == null)
            {
                return;
            }

            // A single room becomes a one-element list, so the rest of the method handles one
            // case.
            var roomsToDrop = roomsToMove ?? new List<Room> { roomToDrag };

            // The service decides; when it refuses, an error is shown and nothing is copied or
            // moved.
            if (!roomLevelService.CanMoveRooms(roomsToDrop, roomLevel))
            {
                messageBox.Error(Language.GetLang("LANG_UNABLE_TO_ADD_ROOM_LEVEL_HAS_SUB_LEVELS"));
                return;
            }

            if (userPermission.IsAdmin)
            {
                // Each option pairs a label with a deferred action; the cancel action does nothing
                // and returns true.
                var copyOptions = new List<Option<string, bool, System.Func<bool>>>
                {
                    new Option<string, bool, System.Func<bool>>(Language.GetLang("LANG_COPY") + " - " + Language.GetLang("LANG_MOVE_COPY_ROOM_CMD1"), false, () => moveOrCopyRoomsToRoomLevel.CopyRoomsToRoomLevel(roomsToDrop, roomLevel)),
                    new Option<string, bool, System.Func<bool>>(Language.GetLang("LANG_MOVE") + " - " + Language.GetLang("LANG_MOVE_COPY_ROOM_CMD2"), false, () => moveOrCopyRoomsToRoomLevel.MoveRoomsToRoomLevel(roomsToDrop, roomLevel)),
                    new Option<string, bool, System.Func<bool>>(Language.GetLang("LANG_CANCEL"), true, () => true)
                };

                // Each option is offered as a (description, option) tuple, and the dialog title
                // names the target level.
                var result = chooseAnOptionFromDialog.Choose(GaltenixClient.Current.MainWindow, Language.GetLang("LANG_COPY"), Language.GetLang("LANG_MOVE_COPY_ROOM") + " " + roomLevel.NameAndNumber, copyOptions.Select(option => System.Tuple.Create(option.Description, option)));

                // Runs the chosen copy or move only when the dialog was not cancelled; the
                // action's returned bool is not used.
                if (!result.Cancelled)
                {
                    result.ActionToTake();
                }
            }
            else
            {
                // Users who are not admins get no dialog; their drop always copies.
                moveOrCopyRoomsToRoomLevel.CopyRoomsToRoomLevel(roomsToDrop, roomLevel);
            }
        }
    }
}
