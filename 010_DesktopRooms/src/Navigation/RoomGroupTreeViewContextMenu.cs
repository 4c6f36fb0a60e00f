/*
 * Builds the right-click menu for the room-group tree from whatever is selected in the shared
 * mediator scope. GetContextMenuItems checks the selections for RoomGroup, RoomGroupType and
 * RootModel in that order, and the first that yields an item decides which private builder runs.
 * Each builder asks the command factory for new command instances and uses each command's Title as
 * the menu header. When none of the three selections yields an item, the menu is empty.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Desktop.Common.Commands;
using Desktop.Rooms.Commands;
using Domain;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;

namespace Desktop.Rooms.Navigation
{
    public class RoomGroupTreeViewContextMenu : IContextMenuItemsProvider
    {
        /// <summary>
        /// Mediator whose per-type selections decide which menu is built; the builders themselves
        /// never read it.
        /// </summary>
        private readonly Mediator scope;
        /// <summary>
        /// Creates new command objects on every call, so a menu never shares command instances with
        /// an earlier one.
        /// </summary>
        private readonly ICommandFactory cmdFactory;

        public RoomGroupTreeViewContextMenu(Mediator scope, ICommandFactory cmdFactory)
        {
            this.scope = scope;
            this.cmdFactory = cmdFactory;
        }

        public IEnumerable<MenuItem> GetContextMenuItems()
        {
            var menuItems = new List<MenuItem>();

            // The order of these checks matters: if a room group and a type are both selected,
            // only the room-group menu (delete only) is shown.
            if (scope.For<RoomGroup>().Selection.Get().OnlyOrDefault() != null)
            {
                menuItems = GetRoomGroupMenuItems();
            }
            else if (scope.For<RoomGroupType>().Selection.Get().OnlyOrDefault() != null)
            {
                menuItems = GetRoomGroupTypeMenuItems();
            }
            else if (scope.For<RootModel>().Selection.Get().OnlyOrDefault() != null)
            {
                menuItems = GetRootMenuItems();
            }

            // Starts as an empty list, so a right-click with none of the three selected yields no
            // items rather than null.
            return menuItems;
        }

        /// <summary>
        /// The root node can only add groups or reload the types.
        /// </summary>
        private List<MenuItem> GetRootMenuItems()
        {
            var addRoomGroupGenericCommand = cmdFactory.Create<AddRoomGroupGenericCommand>();
            var reloadRoomGroupTypesCommand = cmdFactory.Create<ReloadRoomGroupTypesCommand>();

            var menuItems = new List<MenuItem>
            {
                new MenuItem { Header = addRoomGroupGenericCommand.Title, Command = addRoomGroupGenericCommand },
                new MenuItem { Header = reloadRoomGroupTypesCommand.Title, Command = reloadRoomGroupTypesCommand }
            };

            return menuItems;
        }

        /// <summary>
        /// A selected type gets add, delete and reload, the widest of the three menus.
        /// </summary>
        private List<MenuItem> GetRoomGroupTypeMenuItems()
        {
            var addRoomGroupGenericCommand = cmdFactory.Create<AddRoomGroupGenericCommand>();
            var deleteRoomGroupGenericCommand = cmdFactory.Create<DeleteRoomGroupGenericCommand>();
            var reloadRoomGroupTypesCommand = cmdFactory.Create<ReloadRoomGroupTypesCommand>();

            var menuItems = new List<MenuItem>
            {
                new MenuItem { Header = addRoomGroupGenericCommand.Title, Command = addRoomGroupGenericCommand },
                new MenuItem { Header = deleteRoomGroupGenericCommand.Title, Command = deleteRoomGroupGenericCommand },
                new MenuItem { Header = reloadRoomGroupTypesCommand.Title, Command = reloadRoomGroupTypesCommand }
            };

            return menuItems;
        }

        /// <summary>
        /// A single room group can only be deleted from here.
        /// </summary>
        private List<MenuItem> GetRoomGroupMenuItems()
        {
            var deleteRoomGroupGenericCommand = cmdFactory.Create<DeleteRoomGroupGenericCommand>();

            var menuItems = new List<MenuItem>
            {
                new MenuItem { Header = deleteRoomGroupGenericCommand.Title, Command = deleteRoomGroupGenericCommand }
            };

            return menuItems;
        }
    }
}
