/*
 * This command opens the equipment for the room that contains the selected Revit instance.
 * Execution enqueues a one-time task with GaltenixRevitPlugin. When the task runs, it takes the
 * first selected external element and asks the containment provider for the spatial element that
 * contains it. It then passes that element and the active document to the OpenEquipment action.
 * The command can also produce a toolbar button bound to itself.
 */
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Toolbar.Controls;

using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;

using Torvoza.Galtenix.Language;

using Integration.Concepts;
using Integration.Concepts.Model;
using AddIns.Frontend.WPF;

using Autodesk.Revit.DB;


using Torvoza.Galtenix.Revit.Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ExternalCommands;
using DomainProperties = Domain.Properties;
using Domain;

using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Property;
using Infrastructure;

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    using Language = Torvoza.Galtenix.Language.Language;
    public class OpenEquipmentInRoomForInstanceCommand : DesktopCommand
    {
        private readonly Mediator scope;
        /// <summary>
        /// These Lazy dependencies are created on first use inside the queued task, not when the
        /// command is constructed.
        /// </summary>
        private readonly Lazy<RevitElementContainmentProvider> containmentProvider;
        private readonly IUserPermission userPermission;
        private readonly Lazy<OpenEquipment> openEquipment;

        public OpenEquipmentInRoomForInstanceCommand(Mediator scope, Lazy<RevitElementContainmentProvider> containmentProvider, IUserPermission userPermission, Lazy<OpenEquipment> openEquipment) : base(scope)
        {
            this.scope = scope;
            this.containmentProvider = containmentProvider;
            this.userPermission = userPermission;
            this.openEquipment = openEquipment;
        }

        #region Title
        public override string Title => Language.GetLang("LANG_EQUIPMENT_IN_ROOM");
        #endregion

        #region Experimental
        public IToolbarButtonViewModel GetToolbarButton()
        {
            // Creates a new button view model on each call, bound to this command, with the common
            // icon group, OccurrenceInRoomIcon, an empty third string and
            // CanExecuteThread.UiThread.
            return new ToolbarButtonViewModel(this.scope, this, @"common", "OccurrenceInRoomIcon", "", CanExecuteThread.UiThread);
        }
        #endregion

        #region Permissions
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // Requires at least limited equipment permission; the single check is returned in a
            // fresh one-element array on each call.
            return new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedEquipmentPermission[] { new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedEquipmentPermission(this.userPermission) };
        }
        #endregion

        protected override void ExecuteCore(object parameter)
        {
            this.OpenItemsInRoom();
        }

        #region Helpers
        private void OpenItemsInRoom()
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                // Only the first selected element is considered, and only when it is a
                // RevitInstance. An empty selection or any other element type ends the task with
                // no effect.
                if (!(this.scope.For<ExternalSelection>().Selection.Get().Select(selection => selection.Item.ExternalElement).FirstOrDefault() is RevitInstance revitSpace)) return;
                // The containing spatial element is handed on exactly as the provider returns it;
                // no check happens here before OpenEquipment receives it.
                SpatialElement se = this.containmentProvider.Value.DetermineContaning(revitSpace.RevitElement);
               this. openEquipment.Value.Execute(new Torvoza.Galtenix.Revit.Classes.RevitIdlingCommandData(ui.ActiveUIDocument.Document), se);
            });
        }
        #endregion
    }
}
