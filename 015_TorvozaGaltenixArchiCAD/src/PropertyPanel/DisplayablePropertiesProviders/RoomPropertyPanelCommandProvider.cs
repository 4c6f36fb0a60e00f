/*
 * Supplies the commands for the room property panel. Five of the injected commands are exposed as
 * properties, and the four open and copy-link commands are wrapped into context menu items built
 * once in the constructor. GetMenuItems hands back that same list on every call, and the panel is
 * always visible and enabled.
 */
using System.Collections.Generic;
using Desktop.Common.Toolbar.Controls;
using Frontend.Controls.WPF.ContextMenu;
using Torvoza.Galtenix.ArchiCAD.Commands.Room;

namespace Torvoza.Galtenix.ArchiCAD.PropertyPanel.DisplayablePropertiesProviders
{
    public class RoomPropertyPanelCommandProvider : MenuItemProviderBase
    {
        private readonly IList<object> menuItems;

        public RoomPropertyPanelCommandProvider(SyncRoomCommand syncRoomCommand, LinkToRoomCommand linkToRoomCommand, UnlinkRoomCommand unlinkRoomCommand, OpenRoomInClientCommand openRoomInClientCommand, OpenRoomInWebCommand openRoomInWebCommand, CopyLinkToRoomInWebCommand copyRoomLinkToWebCommand, CopyLinkToRoomInClientCommand copyRoomLinkToClientCommand, OpenRdsCommand openRdsCommand, ShowModelEquipmentCommand showEquipmentCommand)
        {
            SyncRoomCommand = syncRoomCommand;
            LinkToRoomCommand = linkToRoomCommand;
            UnlinkRoomCommand = unlinkRoomCommand;
            OpenRdsCommand = openRdsCommand;
            ShowEquipmentCommand = showEquipmentCommand;

            // Items appear in this order: open in client, open in web, copy client link, copy web
            // link; each uses its command's Title as the label.
            menuItems = new List<object>
            {
                new ContextMenuItemViewModel(openRoomInClientCommand.Title, openRoomInClientCommand)
                {
                    // The copy items below reuse the client and web icon keys and add a CopyIcon
                    // overlay to set them apart from the open items.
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
            };
        }

        public SyncRoomCommand SyncRoomCommand { get; }

        public LinkToRoomCommand LinkToRoomCommand { get; }

        public UnlinkRoomCommand UnlinkRoomCommand { get; }

        public OpenRdsCommand OpenRdsCommand { get; }

        public ShowModelEquipmentCommand ShowEquipmentCommand { get; }

        /// <summary>
        /// Both overrides are constant, so visibility and enablement never depend on any state.
        /// </summary>
        public override bool CanBeVisible => true;

        public override bool IsEnabled => true;

        protected override IList<object> GetMenuItems()
        {
            return menuItems;
        }
    }
}
