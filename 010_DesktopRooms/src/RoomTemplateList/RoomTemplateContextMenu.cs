/*
 * Builds the context menu for a selection of room templates. It offers a bold open command typed
 * for this list view model, followed by delete and copy and then a separator.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.ContextMenus;
using Desktop.Common.MainViews;
using Desktop.Rooms.Commands;
using Desktop.Rooms.RoomTemplates.Commands;
using Domain;
using Frontend.Controls.WPF.ContextMenu;

namespace Desktop.Rooms.RoomTemplateList
{
    public class RoomTemplateContextMenu
    {
        private readonly IPerspectiveModule module;
        private readonly ICommandFactory cmdFactory;

        public RoomTemplateContextMenu(IPerspectiveModule module, ICommandFactory cmdFactory)
        {
            this.module = module;
            this.cmdFactory = cmdFactory;
        }

        /// <summary>
        /// A new provider and new command instances are created on every call. Each time the menu
        /// is built, the commands therefore see the selection passed in.
        /// </summary>
        public IEnumerable<ContextMenuItemViewModel> GetMenuItems(IEnumerable<RoomTemplate> selection)
        {
            return new ContextMenuItemsProvider(selection, module)
                .Add(cmdFactory.Create<OpenRoomCommand<RoomTemplate, RoomTemplateListViewModel>>(), vm => vm.IsBold = true)
                .Add(cmdFactory.Create<DeleteRoomTemplateCommand>())
                .Add(cmdFactory.Create<CopyRoomTemplateCommand>())
                .AddSeparator()
                .GetMenuItems();
        }
    }
}
