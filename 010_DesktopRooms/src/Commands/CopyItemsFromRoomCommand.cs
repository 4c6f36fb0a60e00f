/*
 * Copies equipment items into the selected room from a room the user picks. ExecuteCore opens a
 * single-room picker that also returns an equipment list type. Its callback asks the copy service
 * whether the copy is allowed, then asks the user to confirm, then copies. When the copy succeeds,
 * it publishes a global refresh event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.CommonDialogs;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;
using Desktop.Rooms.RoomSearchDialog;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure.Extensions;
using Infrastructure.Syntax;
using Languages;

namespace Desktop.Rooms.Commands
{
    public class CopyItemsFromRoomCommand : DesktopCommand
    {
        private readonly EquipmentListType currentEquipmentListType;
        private readonly Lazy<ICopyItemsFromServiceRoomService> copyItemsFromService;
        private readonly Lazy<ICommonRoomDialogs> commonRoomDialogs;
        private readonly IUserPermission userPermission;
        private readonly MessageBoxService messageBoxService;

        public CopyItemsFromRoomCommand(
            Mediator scope, 
            Lazy<ICopyItemsFromServiceRoomService> copyItemsFromService, 
            Lazy<ICommonRoomDialogs> commonRoomDialogs, 
            EquipmentListType currentEquipmentListType,  
            IUserPermission userPermission,
            MessageBoxService messageBoxService) : base(scope)
        {
            this.copyItemsFromService = copyItemsFromService;
            this.commonRoomDialogs = commonRoomDialogs;
            this.currentEquipmentListType = currentEquipmentListType;
            this.userPermission = userPermission;
            this.messageBoxService = messageBoxService;
        }

        /// <summary>
        /// The title text is read once, when the instance is constructed.
        /// </summary>
        public override string Title { get; } = Language.GetLang("LANG_COPY_ITEMS_FROM");

        protected override System.Collections.Generic.IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions() =>
            new Desktop.Common.Commands.IStaticPermissionCheck[] { new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedEquipmentPermission(userPermission) };

        protected override void ExecuteCore(object parameter)
        {
            var callback = new Action<Room, EquipmentListType>((fromRoom, equipmentListType) =>
            {
                // The target is the first selected room; First throws if the selection is empty
                // when the callback runs.
                var toRoom = Scope.For<Room>().Selection.Get().First();
                string messageError;
                // When the service refuses the copy, the callback returns without asking the user
                // or copying anything.
                if (!copyItemsFromService.Value.CanCopyItems(fromRoom, toRoom, equipmentListType.Id, out messageError))
                {
                    return;
                }

                // The warning is formatted with the target room's function number, and declining
                // leaves both rooms unchanged.
                if (!messageBoxService.Confirm(string.Format(Language.GetLang("LANG_CHANGE_EQUIPMENT_TO_SAME_AS_ROOM_WARNING"), toRoom.RoomFunctionNumber), Language.GetLang("LANG_COPY_EQUIPMENT_FROM_ROOM")))
                {
                    return;
                }

                var result = copyItemsFromService.Value.CopyItems(fromRoom, toRoom, equipmentListType.Id);

                // Listeners are told to refresh only when CopyItems reports success.
                if (result)
                {
                    Messenger.GlobalMessenger.Publish(new RefreshOccurrencesEvent(true));
                }
            });

            // The picker gets the command's current equipment list type and title, no preselected
            // room, and an empty responsibility list.
            commonRoomDialogs.Value
                .RoomSingleWithEquipmentListType(
                    callback,
                    new List<Responsibility>(),
                    new SelectRoomDialogOptions(currentEquipmentListType, Maybe<Room>.Nothing, Title));
        }
    }
}
