/*
 * Toggles whether deleted rooms are shown. The flag lives in the status object, and the change is
 * announced through that object's event.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Desktop.Rooms.RoomList;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Rooms.Commands
{
    public class ToggleShowHideDeletedRoomsCommand : ViewCommandBase, ITwoStateCommand
    {
        private readonly IShowDeletedRoomsStatus showDeletedRoomsStatus;

        public ToggleShowHideDeletedRoomsCommand(Mediator scope, IPerspectiveModule module, IShowDeletedRoomsStatus showDeletedRoomsStatus)
            : base(scope, module)
        {
            this.showDeletedRoomsStatus = showDeletedRoomsStatus;
        }

        /// <summary>
        /// Set only in ExecuteCore, so it reflects the flag as of the last toggle through this
        /// command.
        /// </summary>
        public bool IsPressed { get; private set; }

        public override string Title
        {
            get
            {
                // The title offers the opposite of the current state: show while hidden, hide
                // while shown.
                if (!showDeletedRoomsStatus.ShowDeletedRooms)
                {
                    return Language.GetLang("LANG_SHOW_MARKED_ROOMS");
                }

                return Language.GetLang("LANG_HIDE_DELETED_ROOMS");
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }

        protected override void ExecuteCore(object parameter)
        {
            // Flips the flag first, copies it into IsPressed and notifies bindings, then fires the
            // change event so listeners read the new value.
            showDeletedRoomsStatus.ShowDeletedRooms = !showDeletedRoomsStatus.ShowDeletedRooms;
            IsPressed = showDeletedRoomsStatus.ShowDeletedRooms;
            this.OnPropertyChanged(nameof(IsPressed));
            showDeletedRoomsStatus.ShowDeletedRoomsChanged.Fire();
        }
    }
}
