/*
 * Opens the room dialog for the first selected room or room template by publishing a
 * RequestRoomDialog message on the global messenger. If the TViewModel list view is currently
 * shown, its items go along with the room; otherwise an empty list is sent. The command needs only
 * read permission, and its availability follows the TRoom selection.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Desktop.Common.Lists;
using Desktop.Common.MainViews;
using Desktop.Common.Notification;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;
using Mediator = Frontend.Infrastructure.Notification.Mediator;
using StaticRules = Desktop.Common.Commands.StaticRules;

namespace Desktop.Rooms.Commands
{
    public class OpenRoomCommand<TRoom, TViewModel> : DesktopCommand
        where TRoom : AbstractRoom, new()
        where TViewModel : ListViewModel<TRoom>
    {
        private readonly IUserPermission userPermission;
        private readonly IViewsHandler viewsHandler;

        public OpenRoomCommand(Mediator scope, IUserPermission userPermission, IPerspectiveModule viewsHandler)
            : base(scope)
        {
            this.userPermission = userPermission;
            // Only the module's views handler is kept; ExecuteCore uses it to find the list view.
            this.viewsHandler = viewsHandler.Views;
            RefreshCanExecuteWhenSelectionChange<TRoom>();
        }

        public override string Title
        {
            get
            {
                var title = Language.GetLang("LANG_OPEN");
                // The title depends on the closed generic type. Room and RoomTemplate get their
                // own texts, and any other AbstractRoom type gets the generic open text.
                if (typeof(TRoom) == typeof(Room))
                {
                    title = Language.GetLang("LANG_OPEN_ROOM");
                }
                else if (typeof(TRoom) == typeof(RoomTemplate))
                {
                    title = Language.GetLang("LANG_OPEN_ROOM_TEMPLATE");
                }

                return title;
            }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // Enabled when at least one TRoom is selected, which ExecuteCore relies on when it
            // calls First.
            return Scope.For<TRoom>().Selection.Get().Any();
        }

        protected override void ExecuteCore(object parameter)
        {
            var room = Scope.For<TRoom>().Selection.Get().First();
            var list = viewsHandler.GetIfShown<TViewModel>();
            IList<TRoom> rooms = new List<TRoom>();
            if (list != null)
            {
                // Takes the underlying items in the order the list view holds them.
                rooms = list.Items.Select(x => x.Item).ToList();
            }

            Messenger.GlobalMessenger.Publish(new RequestRoomDialog<TRoom>(
                    room,
                    rooms,
                    RoomDialogTabType.Core,
                    0,
                    null));
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
                       {
                           new StaticRules.HasAtLeastReadRoomPermission(this.userPermission)
                       };
        }
    }
}
