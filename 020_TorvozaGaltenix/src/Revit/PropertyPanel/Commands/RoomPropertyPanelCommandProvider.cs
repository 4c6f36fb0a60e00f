/*
 * Supplies the context menu for the room property panel: four entries, for opening a room or
 * copying a link to it, built from injected commands. The link, unlink and equipment commands are
 * exposed as properties and are not menu entries. The menu list is created on the first
 * GetMenuItems call and returned unchanged afterwards, so every showing of the menu shares the
 * same view models and commands.
 */
using System.Collections.Generic;
using Desktop.Common.Toolbar.Controls;
using Frontend.Controls.WPF.ContextMenu;

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    public class RoomPropertyPanelCommandProvider : MenuItemProviderBase
    {
        private readonly OpenRoomInClientCommand openRoomInClientCommand;
        private readonly OpenRoomInWebCommand openRoomInWebCommand;
        private readonly CopyLinkToRoomInWebCommand copyRoomLinkToWebCommand;
        private readonly CopyLinkToRoomInClientCommand copyRoomLinkToClientCommand;
        /// <summary>
        /// Null until the first GetMenuItems call; after that it holds the cached list.
        /// </summary>
        private IList<object> menuItems;

        public RoomPropertyPanelCommandProvider(ILinkRoomCommand linkRoomCommand,
            IUnlinkRoomCommand unlinkRoomCommand,
            OpenRoomInClientCommand openRoomInClientCommand,
            OpenRoomEquipmentDialogCommand openEquipmentCommand,
            OpenRoomInWebCommand openRoomInWebCommand,
            CopyLinkToRoomInWebCommand copyRoomLinkToWebCommand,
            CopyLinkToRoomInClientCommand copyRoomLinkToClientCommand)
        {
            this.openRoomInClientCommand = openRoomInClientCommand;
            this.openRoomInWebCommand = openRoomInWebCommand;
            this.copyRoomLinkToWebCommand = copyRoomLinkToWebCommand;
            this.copyRoomLinkToClientCommand = copyRoomLinkToClientCommand;
            LinkRoomCommand = linkRoomCommand;
            UnlinkRoomCommand = unlinkRoomCommand;
            OpenEquipmentCommand = openEquipmentCommand;
        }

        /// <summary>
        /// These three commands are not in the context menu list; callers reach them through these
        /// properties.
        /// </summary>
        public ILinkRoomCommand LinkRoomCommand { get; }
        public IUnlinkRoomCommand UnlinkRoomCommand { get; }
        public IOpenRoomEquipmentDialogCommand OpenEquipmentCommand { get; }

        /// <summary>
        /// The provider reports itself as always visible and enabled, so whether an entry can run
        /// is left to the commands themselves.
        /// </summary>
        public override bool CanBeVisible => true;
        public override bool IsEnabled => true;

        protected override IList<object> GetMenuItems() => 
            menuItems ?? (menuItems = new List<object>()
            {
                new ContextMenuItemViewModel(openRoomInClientCommand.Title, openRoomInClientCommand)
                {
                    // Client entries use the client icon and web entries use the web icon; the two
                    // copy-link entries add a copy overlay on the same icon, which sets them apart
                    // from the open entries.
                    Icon = "GaltenixClientIcon"
                },
                new ContextMenuItemViewModel(openRoomInWebCommand.Title, openRoomInWebCommand)
                {
                    Icon = "GaltenixWebIcon"
                },
                new ContextMenuItemViewModel(copyRoomLinkToClientCommand.Title, copyRoomLinkToClientCommand)
                {
                    Icon = "GaltenixClientIcon",
                    Overlay = "CopyIcon"
                },
                new ContextMenuItemViewModel(copyRoomLinkToWebCommand.Title, copyRoomLinkToWebCommand)
                {
                    Icon = "GaltenixWebIcon",
                    Overlay = "CopyIcon"
                }
            });
    }
}
