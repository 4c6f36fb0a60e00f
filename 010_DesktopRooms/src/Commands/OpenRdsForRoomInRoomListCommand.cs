/*
 * Non-generic Room and RoomListViewModel form of the generic room opener. It opens the room dialog
 * on its equipment-list tab for the first selected Room and hands it the rooms listed in the shown
 * room list. The command is enabled for any non-empty Room selection and requires at least read
 * room permission. Only the views handler is kept from the perspective module.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;
using Desktop.Common.MainViews;
using Desktop.Common.Notification;
using Desktop.Rooms.RoomList;
using Frontend.Infrastructure.Notification;
using Domain;
using Mediator = Frontend.Infrastructure.Notification.Mediator;

namespace Desktop.Rooms.Commands
{
    public class OpenRdsForRoomInRoomListCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly IViewsHandler viewsHandler;

        public override string Title
        {
            get
            {
                return Languages.Language.GetLang("LANG_OPEN");
            }
        }

        public OpenRdsForRoomInRoomListCommand(
            Mediator scope,
            IUserPermission userPermission,
            IPerspectiveModule viewsHandler) : base(scope)
        {
            this.userPermission = userPermission;
            this.viewsHandler = viewsHandler.Views;

            RefreshCanExecuteWhenSelectionChange<Room>();
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return Scope.For<Room>().Selection.Get().Any();
        }

        protected override void ExecuteCore(object parameter)
        {
            // When several rooms are selected only the first is opened, and the rest of the
            // selection is not passed on.
            var room = Scope.For<Room>().Selection.Get().First();
            // Copying the list items into a List captures the rooms shown at this moment, so later
            // list changes do not alter what the dialog receives.
            var allOpenRooms =
                (viewsHandler.GetIfShown<RoomListViewModel>().Items)
                .Select(x => x.Item)
                .ToList();
            var dialogRequest = new RequestRoomDialog<Room>(
                room,
                allOpenRooms,
                RoomDialogTabType.EquipmentList);
            Messenger.GlobalMessenger.Publish(dialogRequest);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastReadRoomPermission(userPermission)
            };
        }
    }
}
