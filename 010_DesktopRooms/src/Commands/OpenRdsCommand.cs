/*
 * Generic command that opens the room dialog on its equipment-list tab for the first selected
 * TRoom. It also passes the dialog the rooms currently listed in the shown TViewModel list. The
 * command is enabled whenever the TRoom selection is non-empty and requires at least read room
 * permission. Only the views handler is kept from the perspective module passed in.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;
using Desktop.Common.Lists;
using Desktop.Common.MainViews;
using Desktop.Common.Notification;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Domain;
using Mediator = Frontend.Infrastructure.Notification.Mediator;

namespace Desktop.Rooms.Commands
{
    public class OpenRdsCommand<TRoom, TViewModel> : DesktopCommand
        where TRoom : AbstractRoom, new()
        where TViewModel : ListViewModel<TRoom>
    {
        private readonly IUserPermission userPermission;
        private readonly IViewsHandler viewsHandler;

        public OpenRdsCommand(Mediator scope, IUserPermission userPermission, IPerspectiveModule viewsHandler) : base(scope)
        {
            this.userPermission = userPermission;
            this.viewsHandler = viewsHandler.Views;

            RefreshCanExecuteWhenSelectionChange<TRoom>();
        }

        public override string Title
        {
            get
            {
                return Languages.Language.GetLang("LANG_OPEN");
            }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            var selection = Scope.For<TRoom>().Selection.Get();
            return selection.Any();
        }

        protected override void ExecuteCore(object parameter)
        {
            // CanExecuteCore requires a non-empty selection, which First() relies on. When several
            // rooms are selected, only the first is opened.
            var room = Scope.For<TRoom>().Selection.Get().First();

            // The rows of the shown TViewModel list are unwrapped to their Item and copied into a
            // new list. The dialog thus gets every room in that list together with the one it
            // should open.
            var allOpenRooms =
                (viewsHandler.GetIfShown<TViewModel>().Items)
                .Select(x => x.Item)
                .ToList();

            var dialogRequest = new RequestRoomDialog<TRoom>(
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
