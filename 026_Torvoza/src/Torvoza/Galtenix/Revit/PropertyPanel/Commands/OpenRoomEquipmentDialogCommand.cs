/*
 * Opens the equipment dialog for the room selected in the property panel. Its action is queued as
 * a one-time plugin task. When the task runs, it takes the first selected item and requires its
 * external element to be a RevitSpatialElement. It then hands that Revit element, with the active
 * document, to the OpenEquipment external command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ExternalCommands;
using Torvoza.Galtenix.Revit.RevitServices;
using Frontend.Infrastructure.Notification;
using AddIns.Frontend.WPF;
namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    public class OpenRoomEquipmentDialogCommand : DesktopCommand, IOpenRoomEquipmentDialogCommand
    {
        private readonly Lazy<OpenEquipment> openEquipment;
        private readonly Lazy<IUserPermission> userPermissions;

        public OpenRoomEquipmentDialogCommand(Mediator scope, Lazy<OpenEquipment> openEquipment, Lazy<IUserPermission> userPermissions)
            : base(scope)
        {
            this.openEquipment = openEquipment;
            this.userPermissions = userPermissions;
        }

        public override string Title
        {
            get
            {
                return Languages.Language.GetLang("LANG_EQUIPMENT_IN_ROOM");
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // Each time the base class asks, this resolves the lazy user permission and builds a
            // fresh single-check list.
            return new List<IStaticPermissionCheck> { new HasAtLeastReadEquipmentPermission(this.userPermissions.Value) };
        }

        protected override void ExecuteCore(object parameter)
        {
            void ActionOnClick(UIApplication ui)
            {
                // The null-conditional chain yields null both for an empty selection and for an
                // element that is not spatial, and in either case the dialog is skipped.
                var revitElement = this.Scope.For<ExternalSelection>()
                    .Selection
                    .Get()
                    .FirstOrDefault()?.Item.ExternalElement as RevitSpatialElement;

                if (revitElement != null)
                {
                    this.openEquipment.Value.Execute(new RevitIdlingCommandData(ui.ActiveUIDocument.Document), revitElement.RevitElement);
                }
            }
            // This only queues the action; the selection is read when the task runs, not at the
            // click.
            GaltenixRevitPlugin.EnqueueOneTimeTask(ActionOnClick);
        }
    }
}
