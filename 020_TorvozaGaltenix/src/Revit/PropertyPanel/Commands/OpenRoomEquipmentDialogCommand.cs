/*
 * Opens the equipment dialog for the Revit spatial element behind the first selected item, and
 * requires at least read-equipment permission. ExecuteCore only queues Execute on the Revit plugin
 * queue. Execute then reads the shared ExternalSelection and hands the element to the
 * OpenEquipment command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure.Notification;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    public class OpenRoomEquipmentDialogCommand : DesktopCommand, IOpenRoomEquipmentDialogCommand
    {
        /// <summary>
        /// Both dependencies are Lazy, so the equipment command and the permission source are
        /// resolved only on first use, in Execute or in the permission check.
        /// </summary>
        private readonly Lazy<Torvoza.Galtenix.Revit.ExternalCommands.OpenEquipment> openEquipment;
        private readonly Lazy<IUserPermission> userPermissions;

        public OpenRoomEquipmentDialogCommand(Mediator scope, Lazy<Torvoza.Galtenix.Revit.ExternalCommands.OpenEquipment> openEquipment, Lazy<IUserPermission> userPermissions) : base(scope)
        {
            this.openEquipment = openEquipment;
            this.userPermissions = userPermissions;
        }

        public override string Title => Language.Language.GetLang("LANG_EQUIPMENT_IN_ROOM");

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastReadEquipmentPermission(userPermissions.Value)
            };
        }

        protected override void ExecuteCore(object parameter)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(Execute);
        }

        private void Execute(UIApplication ui)
        {
            var ci = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
            // Nothing happens when the selection is empty or when the external element of its
            // first item is not a RevitSpatialElement; any other selected items are ignored.
            if (!(Scope.For<AddIns.Frontend.WPF.ExternalSelection>().Selection.Get().FirstOrDefault()?.Item.ExternalElement is RevitSpatialElement room))
            {
                return;
            }
            openEquipment.Value.Execute(ci, room.RevitElement);
        }
    }
}
