/*
 * Opens the room dialog on its Core tab for the first selected Room and passes along every room
 * currently in the shown room list. The command is enabled as soon as at least one Room is
 * selected and requires at least read room permission. Apart from the tab it requests, it matches
 * the equipment-list opener for the room list.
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
    public class OpenRoomInRoomListCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly IViewsHandler viewsHandler;

        public override string Title
        {
            get
            {
                return Languages.Language.GetLang("LANG_OPEN_ROOM");
            }
        }

        public OpenRoomInRoomListCommand(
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
            var rooms = Scope.For<Room>().Selection.Get();
            return rooms.Any();
        }

        protected override void ExecuteCore(object parameter)
        {
            // CanExecuteCore requires a non-empty selection, which First() relies on. With several
            // rooms selected, only the first is opened.
            var room = Scope.For<Room>().Selection.Get().First();
            var allOpenRoom =
                (viewsHandler.GetIfShown<RoomListViewModel>().Items)
                .Select(x => x.Item)
                .ToList();
            // Requesting RoomDialogTabType.Core is what sets this command apart from the otherwise
            // identical room-list opener that targets the equipment list.
            var dialogRequest = new RequestRoomDialog<Room>(
                room,
                allOpenRoom,
                RoomDialogTabType.Core);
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
