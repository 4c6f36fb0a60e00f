/*
 * Base for room group commands that act on whichever tree node kind is selected. Availability is
 * refreshed when the root, group or group type selection changes.
 */
using Desktop.Common.Commands;
using Domain;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;

namespace Desktop.Rooms.Commands
{
    public abstract class RoomGroupGenericCommandBase : DesktopCommand
    {
        protected RoomGroupGenericCommandBase(Mediator scope) : base(scope)
        {
            RefreshCanExecuteWhenSelectionChange<RootModel>();
            RefreshCanExecuteWhenSelectionChange<RoomGroup>();
            RefreshCanExecuteWhenSelectionChange<RoomGroupType>();
        }

        /// <summary>
        /// Checks group, then group type, then root, and returns the first one for which
        /// OnlyOrDefault yields an item, so a selected group wins over a selected group type.
        /// Returns None when no check yields an item.
        /// </summary>
        protected Mode GetCurrentMode()
        {
            if (Scope.For<RoomGroup>().Selection.Get().OnlyOrDefault() != null)
            {
                return Mode.Group;
            }

            if (Scope.For<RoomGroupType>().Selection.Get().OnlyOrDefault() != null)
            {
                return Mode.GroupType;
            }

            if (Scope.For<RootModel>().Selection.Get().OnlyOrDefault() != null)
            {
                return Mode.Root;
            }

            return Mode.None;
        }

        protected enum Mode
        {
            None,
            Root,
            GroupType,
            Group
        }
    }
}
