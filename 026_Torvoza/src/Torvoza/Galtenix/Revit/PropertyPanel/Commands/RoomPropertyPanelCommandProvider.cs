/*
 * Supplies the context menu for a room in the property panel and exposes further room commands as
 * properties. Seven commands arrive by injection. Four of them become menu entries, built on the
 * first GetMenuItems call and cached. The link, unlink and equipment dialog commands are stored as
 * interface-typed properties and never appear in that menu list.
 */
using Frontend.Controls.WPF.ContextMenu;
using System.Collections.Generic;
using Desktop.Common.Toolbar.Controls;

#pragma warning restore SA1201 // Elements must appear in the correct order

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    public class RoomPropertyPanelCommandProvider : MenuItemProviderBase
    {
        private readonly OpenRoomInClientCommand openRoomInClientCommand;
        private readonly OpenRoomInWebCommand openRoomInWebCommand;
        private readonly CopyLinkToRoomInWebCommand copyRoomLinkToWebCommand;
        private readonly CopyLinkToRoomInClientCommand copyRoomLinkToClientCommand;

        /// <summary>
        /// This stays null until first requested; after that the same list instance is returned on
        /// every call.
        /// </summary>
        private IList<object> menuItems;

        public RoomPropertyPanelCommandProvider(
            ILinkRoomCommand linkRoomCommand,
            IUnlinkRoomCommand unlinkRoomCommand,
            OpenRoomInClientCommand openRoomInClientCommand,
            OpenRoomEquipmentDialogCommand openEquipmentCommand,
            OpenRoomInWebCommand openRoomInWebCommand,
            CopyLinkToRoomInWebCommand copyRoomLinkToWebCommand,
            CopyLinkToRoomInClientCommand copyRoomLinkToClientCommand)
        {
            this.LinkRoomCommand = linkRoomCommand;
            this.UnlinkRoomCommand = unlinkRoomCommand;

            this.openRoomInClientCommand = openRoomInClientCommand;
            this.openRoomInWebCommand = openRoomInWebCommand;
            this.copyRoomLinkToWebCommand = copyRoomLinkToWebCommand;
            this.copyRoomLinkToClientCommand = copyRoomLinkToClientCommand;

            // The command is stored under the IOpenRoomEquipmentDialogCommand interface type, so
            // readers of the property see only that contract.
            this.OpenEquipmentCommand = openEquipmentCommand;
        }

        public ILinkRoomCommand LinkRoomCommand { get; }

        public IUnlinkRoomCommand UnlinkRoomCommand { get; }

        public IOpenRoomEquipmentDialogCommand OpenEquipmentCommand { get; }

        /// <summary>
        /// Both flags are constant true, so the provider never hides or disables the menu by
        /// itself.
        /// </summary>
        public override bool CanBeVisible
        {
            get
            {
                return true;
            }
        }

        public override bool IsEnabled
        {
            get
            {
                return true;
            }
        }

        protected override IList<object> GetMenuItems()
        {
            // The list is built once through the ?? assignment, with titles captured from the
            // commands at that moment. The entries run open in client, open in web, copy client
            // link, then copy web link. The copy entries reuse the client or web icon with a copy
            // overlay, matching the occurrence menu.
            return this.menuItems ?? (this.menuItems = new List<object>
            {
                new ContextMenuItemViewModel(this.openRoomInClientCommand.Title, this.openRoomInClientCommand)
                        {
                            Icon = "GaltenixClientIcon"
                        },
                new ContextMenuItemViewModel(this.openRoomInWebCommand.Title, this.openRoomInWebCommand)
                        {
                            Icon = "GaltenixWebIcon"
                        },
                new ContextMenuItemViewModel(this.copyRoomLinkToClientCommand.Title, this.copyRoomLinkToClientCommand)
                        {
                            Icon = "GaltenixClientIcon",
                            Overlay = "CopyIcon"
                        },
                new ContextMenuItemViewModel(this.copyRoomLinkToWebCommand.Title, this.copyRoomLinkToWebCommand)
                        {
                            Icon = "GaltenixWebIcon",
                            Overlay = "CopyIcon"
                        }
            });
        }
    }
}
