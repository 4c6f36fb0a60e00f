/*
 * Builds the context-menu entries for a selection of rooms by chaining commands from the command
 * factory into a ContextMenuItemsProvider and returning its items. The fixed part has a bold
 * default action, a localized submenu of RDS and room-template commands, and the copy,
 * mark-as-deleted and reactivate commands. Equipment submenus from configuration come next, but
 * only when the user may read equipment. The ArchiCAD, Revit and web viewer commands come last.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.ContextMenus;
using Desktop.Common.MainViews;
using Desktop.Rooms.Commands;
using Desktop.Rooms.Ifc;
using Desktop.Rooms.RDS.Commands;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Infrastructure.Syntax;
using Languages;

namespace Desktop.Rooms.RoomList
{
    public class RoomContextMenu
    {
        private readonly IPerspectiveModule module;
        private readonly ICommandFactory cmdFactory;
        private readonly Desktop.Common.Configuration.IItemResolver<EquipmentListSubMenu, EquipmentListType> equipmentListSubMenus;
        private readonly IUserPermission permission;

        public RoomContextMenu(IPerspectiveModule module, ICommandFactory cmdFactory, Desktop.Common.Configuration.IItemResolver<EquipmentListSubMenu, EquipmentListType> equipmentListSubMenus, IUserPermission permission)
        {
            this.module = module;
            this.cmdFactory = cmdFactory;
            this.equipmentListSubMenus = equipmentListSubMenus;
            this.permission = permission;
        }

        /// <summary>
        /// The IFC viewer command's CanExecute(null) is asked up to three times. If it is true, the
        /// IFC item is added and shown in bold. If it is false, the IFC item is left out and the
        /// open-in-room-list item is bold instead. Either way one default item is bold, as long as
        /// CanExecute gives the same answer each time.
        /// </summary>
        public IEnumerable<ContextMenuItemViewModel> GetMenuItems(IEnumerable<Room> selection)
        {
            IShowRoomInIfcViewerCommand roomInIfcViewer = cmdFactory.Create<IShowRoomInIfcViewerCommand>();

            var builder = new ContextMenuItemsProvider(selection, module)
                .AddIf(roomInIfcViewer.CanExecute(null), roomInIfcViewer, vm => vm.IsBold = roomInIfcViewer.CanExecute(null))
                .Add(cmdFactory.Create<OpenRoomInRoomListCommand>(), vm => vm.IsBold = !roomInIfcViewer.CanExecute(null))
                .AddSeparator()
                .AddSubMenu(Language.GetLang("LANG_RFP"), provider => provider
                                                                            .Add(cmdFactory.Create<OpenRdsForRoomInRoomListCommand>(), vm => vm.IsBold = true)
                                                                            .Add(cmdFactory.Create<CreateUniqueRDSCommand>())
                                                                            .Add(cmdFactory.Create<CreateStandardRDSCommand>())
                                                                            .Add(cmdFactory.Create<CreateDerivedRDSCommand>())
                                                                            .Add(cmdFactory.Create<CreateCopiedRDSCommand>())
                                                                            .Add(cmdFactory.Create<CreateCopiedRDSPartsCommand>())
                                                                            .Add(cmdFactory.Create<DeleteRDSCommand>())
                                                                            .Add(cmdFactory.Create<OpenRoomTemplateFromRoomCommand>())
                                                                            .Add(cmdFactory.Create<GotoRoomTemplateFromRoomCommand>()))
                .Add(cmdFactory.Create<CopyRoomCommand>())
                .Add(cmdFactory.Create<MarkRoomAsDeletedCommand>())
                .Add(cmdFactory.Create<ReactivateRoomCommand>());

            // Each EquipmentListSubMenu returned by the resolver is added as its own submenu,
            // headed by its Title, in the order the resolver yields them.
            if (permission.EquipmentRights.HasReadPermission())
            {
                var equipmentSubMenus = equipmentListSubMenus.Get();
                foreach (EquipmentListSubMenu equipmentSubMenu in equipmentSubMenus)
                {
                    builder.AddSubMenu(equipmentSubMenu.Title, equipmentSubMenu);
                }
            }
            
            var archiCadViewer = cmdFactory.Create<ShowRoomInArchiCADCommand>();
            var revitViewer = cmdFactory.Create<ShowRoomInRevitCommand>();
            var webViewer = cmdFactory.Create<OpenInGaltenixWebViewerCommand<Room>>().OfType(OpenWebViewerType.Viewer3D);
            var webViewer2 = cmdFactory.Create<OpenInGaltenixWebViewerCommand<Room>>().OfType(OpenWebViewerType.Viewer2D);

            // The separator depends on the ArchiCAD and Revit connections and on the 3D web
            // viewer's static permission check. Both web viewer commands are added below
            // regardless of this condition.
            if (archiCadViewer.IsConnectedToArchiCAD || revitViewer.IsConnectedToRevit || webViewer.StaticPermissionChecks.HasPermissions)
            {
                builder.AddSeparator();
            }

            // The ArchiCAD and Revit commands are only offered while their application is
            // connected. They are added after the separator, in that order.
            if (archiCadViewer.IsConnectedToArchiCAD)
            {
                builder.Add(archiCadViewer);
            }

            if (revitViewer.IsConnectedToRevit)
            {
                builder.Add(revitViewer);
            }

            builder.Add(webViewer);
            builder.Add(webViewer2);
            return builder.GetMenuItems();
        }

        /// <summary>
        /// A submenu whose entries are fixed when it is constructed. Its items are the equipment
        /// create, delete and open-template commands, in the order of the Add calls.
        /// </summary>
        public class EquipmentListSubMenu : ContextMenuItemsProvider
        {
            /// <summary>
            /// The base gets a one-element array, so its selection holds a single null rather than
            /// the rooms. Title is copied from the equipment list type's Name, and RoomContextMenu
            /// uses it as the submenu header.
            /// </summary>
            public EquipmentListSubMenu(IPerspectiveModule module, EquipmentListType type, CreateUniqueEquipmentCommand uniqueCommand, CreateStandardEquipmentCommand standardEquipmentCommand, CreateDerivedEquipmentCommand derivedEquipmentCommand, CreateCopiedEquipmentCommand copiedEquipmentCommand, OpenEquipmentListTemplateFromRoomCommand openEquipmentList, DeleteEquipmentCommand deleteEquipmentCommand) 
                : base(new object[1], module)
            {
                Title = type.Name;
                Add(uniqueCommand);
                Add(standardEquipmentCommand);
                Add(derivedEquipmentCommand);
                Add(copiedEquipmentCommand);
                Add(deleteEquipmentCommand);
                Add(openEquipmentList);
            }

            public string Title { get; set; }
        }
    }
}
