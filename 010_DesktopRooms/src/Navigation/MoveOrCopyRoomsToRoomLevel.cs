/*
 * Moves or copies a list of rooms to another room level after checking the input and the user's
 * permissions. Each operation runs its service call inside the mediator's ExecuteMany edit for
 * Room and returns its boolean result. A move then sets each room's level id in memory. A copy
 * first asks the user for a reason and a mark-as-deleted flag, and fails unless the service
 * returns one copy per room. When the flag is set, the source rooms are reloaded.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Dialogs;
using Domain;
using Domain.Services.Rooms;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Rooms.Navigation
{
    public class MoveOrCopyRoomsToRoomLevel : IMoveOrCopyRoomsToRoomLevel
    {
        private readonly Mediator scope;
        private readonly ISimpleDialogService simpleDialogService;
        private readonly IRoomService roomService;
        private readonly IUserPermission userPermission;
        private readonly IMessageBoxService messageBoxService;
        /// <summary>
        /// Used only to reload source rooms after a copy that marks them.
        /// </summary>
        private readonly IDbItemBuilder<Room> roomReader;

        public MoveOrCopyRoomsToRoomLevel(
            Mediator scope,
            ISimpleDialogService simpleDialogService,
            IRoomService roomService,
            IUserPermission userPermission,
            IDbItemBuilder<Room> roomReader,
            IMessageBoxService messageBoxService)
        {
            this.scope = scope;
            this.simpleDialogService = simpleDialogService;
            this.roomService = roomService;
            this.userPermission = userPermission;
            this.messageBoxService = messageBoxService;
            this.roomReader = roomReader;
        }

        public bool MoveRoomsToRoomLevel(IList<Room> rooms, RoomLevel newRoomLevel)
        {
            // Null or empty input, a null target level or a non-admin user all return false before
            // anything is edited.
            if (rooms == null || !rooms.Any())
            {
                return false;
            }

            if (newRoomLevel == null)
            {
                return false;
            }

            if (!this.userPermission.IsAdmin)
            {
                return false;
            }

            return this.scope.For<Room>().Edit.ExecuteMany(rooms, roomList =>
            {
                // The in-memory RoomLevelId is changed only after the service reports success, so
                // a failed move leaves the rooms untouched.
                if (!this.roomService.Move(roomList.Select(r => r.Id), newRoomLevel.Id))
                {
                    return false;
                }

                roomList.ForEach(r => r.RoomLevelId = newRoomLevel.Id);
                return true;
            });
        }

        public bool CopyRoomsToRoomLevel(IList<Room> rooms, RoomLevel newRoomLevel)
        {
            if (rooms == null || !rooms.Any())
            {
                return false;
            }

            if (newRoomLevel == null)
            {
                return false;
            }

            // Copying needs room rights of exactly ReadWrite.
            if (this.userPermission.RoomRights != PermissionLevel.ReadWrite)
            {
                return false;
            }

            // When equipment rights compare above ReadOnly, the first room with any equipment
            // types stops the whole copy with an error naming its function number.
            if (this.userPermission.EquipmentRights > PermissionLevel.ReadOnly)
            {
                foreach (var room in rooms)
                {
                    if (room.RoomEquipmentTypes.Any())
                    {
                        this.messageBoxService.Error(Language.GetLang("LANG_COPY_ROOM") + ": " + room.RoomFunctionNumber +
                            System.Environment.NewLine + System.Environment.NewLine +
                            Language.GetLang("LANG_COPY_ROOM_NO_EQUIPMENT_RIGHTS"));
                        return false;
                    }
                }
            }

            var firstRoom = rooms.First();
            // One room gives "number - name: " plus the mark-room text; several give a
            // comma-joined list, for example "R1 - Lab, R2 - Office".
            var reasonQuestionDescription = rooms.Count == 1
                ? firstRoom.RoomFunctionNumber + " - " + firstRoom.FullName + ": " + Language.GetLang("LANG_MARK_ROOM")
                : string.Join(", ", rooms.Select(r => r.RoomFunctionNumber + " - " + r.FullName));
            var reasonDescription = Language.GetLang("LANG_ENTER_MARK_REASON");
            var reasonCaption = Language.GetLang("LANG_MARK_ROOMS");

            bool markAsDeleted;
            string reason;

            // Cancelling the dialog returns false without copying.
            if (!this.simpleDialogService.AskForMultilineTextAndFlag(reasonQuestionDescription, reasonDescription, reasonCaption, out markAsDeleted, out reason))
            {
                return false;
            }

            return this.scope.For<Room>().Edit.ExecuteMany(rooms, roomList =>
            {
                // The copy fails if the service returns a different count than the rooms given,
                // for example 2 copies for 3 rooms.
                if (this.roomService.Copy(roomList.Select(r => r.Id), newRoomLevel.Id, markAsDeleted, reason).Count() != roomList.Count)
                {
                    return false;
                }

                if (markAsDeleted)
                {
                    // Reloads the source rooms with UseMapperDefaultFilter(false), so their state
                    // after marking is read back.
                    this.roomReader.UseMapperDefaultFilter(false).Reload(roomList);
                }

                return true;
            });
        }
    }
}
