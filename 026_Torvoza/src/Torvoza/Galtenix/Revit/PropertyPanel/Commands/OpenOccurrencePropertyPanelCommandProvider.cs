/*
 * Builds the context menu shown for an occurrence in the property panel. Also defines a command
 * that opens the equipment dialog for the room containing the selected Revit instance. The menu
 * provider receives its four commands by injection, turns them into menu item view models on first
 * request and caches that list for later calls. The equipment command reads the selection only
 * when its deferred action runs on the plugin's task queue. It asks the containment provider for
 * the spatial element around the instance and passes that, with the active document, to the
 * OpenEquipment external command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Frontend.Controls.WPF.ContextMenu;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Frontend.Infrastructure.Notification;
using AddIns.Frontend.WPF;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;

#pragma warning restore SA1201 // Elements must appear in the correct order

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    public class OpenOccurrencePropertyPanelCommandProvider : MenuItemProviderBase
    {
        private readonly CopyLinkToOccurrenceInClientCommand copyLinkToOccurrenceInClientCommand;
        private readonly CopyLinkToOccurrenceInWebCommand copyLinkToOccurrenceInWebCommand;
        private readonly OpenOccurrenceInClientCommand openOccurrenceInClientCommand;
        private readonly OpenOccurrenceInWebCommand openOccurrenceInWebCommand;

        /// <summary>
        /// This stays null until GetMenuItems first runs; after that it holds the one list handed
        /// out on every call.
        /// </summary>
        private IList<object> menuItems;

        public OpenOccurrencePropertyPanelCommandProvider(
            CopyLinkToOccurrenceInClientCommand copyLinkToOccurrenceInClientCommand,
            CopyLinkToOccurrenceInWebCommand copyLinkToOccurrenceInWebCommand,
            OpenOccurrenceInClientCommand openOccurrenceInClientCommand,
            OpenOccurrenceInWebCommand openOccurrenceInWebCommand)
        {
            this.copyLinkToOccurrenceInClientCommand = copyLinkToOccurrenceInClientCommand;
            this.copyLinkToOccurrenceInWebCommand = copyLinkToOccurrenceInWebCommand;
            this.openOccurrenceInClientCommand = openOccurrenceInClientCommand;
            this.openOccurrenceInWebCommand = openOccurrenceInWebCommand;
        }

        /// <summary>
        /// Both flags are constant true, so the provider itself never hides or disables its menu.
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
            // The ?? assignment builds the list only once, and the titles are read from the
            // commands at that moment, so the entries keep those strings afterwards. The order is
            // open in client, open in web, then the two copy-link entries. Each copy entry reuses
            // the matching client or web icon with a copy overlay.
            return this.menuItems ?? (this.menuItems = new List<object>
            {
                new ContextMenuItemViewModel(this.openOccurrenceInClientCommand.Title, this.openOccurrenceInClientCommand)
                    {
                        Icon = "GaltenixClientIcon"
                    },
                new ContextMenuItemViewModel(this.openOccurrenceInWebCommand.Title, this.openOccurrenceInWebCommand)
                    {
                        Icon = "GaltenixWebIcon"
                    },
                new ContextMenuItemViewModel(this.copyLinkToOccurrenceInClientCommand.Title, this.copyLinkToOccurrenceInClientCommand)
                    {
                        Icon = "GaltenixClientIcon",
                        Overlay = "CopyIcon"
                    },
                new ContextMenuItemViewModel(this.copyLinkToOccurrenceInWebCommand.Title, this.copyLinkToOccurrenceInWebCommand)
                    {
                        Icon = "GaltenixWebIcon",
                        Overlay = "CopyIcon"
                    }
            });
        }
    }

    public class OpenEquipmentInRoomForInstanceCommand : DesktopCommand
    {
        private readonly Mediator scope;
        /// <summary>
        /// The containment provider and OpenEquipment are Lazy, so neither is created until the
        /// deferred action first uses it.
        /// </summary>
        private readonly Lazy<RevitElementContainmentProvider> containmentProvider;
        private readonly IUserPermission userPermission;
        private readonly Lazy<Torvoza.Galtenix.Revit.ExternalCommands.OpenEquipment> openEquipment;

        public OpenEquipmentInRoomForInstanceCommand(
            Mediator scope,
            Lazy<RevitElementContainmentProvider> containmentProvider,
            IUserPermission userPermission,
            Lazy<Torvoza.Galtenix.Revit.ExternalCommands.OpenEquipment> openEquipment)
            : base(scope)
        {
            this.scope = scope;
            this.containmentProvider = containmentProvider;
            this.userPermission = userPermission;
            this.openEquipment = openEquipment;
        }

        public override string Title
        {
            get
            {
                return Languages.Language.GetLang("LANG_EQUIPMENT_IN_ROOM");
            }
        }

        /// <summary>
        /// Each call creates a new toolbar button view model bound to this command, with the
        /// occurrence-in-room icon and an empty label.
        /// </summary>
        public IToolbarButtonViewModel GetToolbarButton()
        {
            return new ToolbarButtonViewModel(
                this.scope,
                this,
                "OccurrenceInRoomIcon",
                string.Empty,
                CanExecuteThread.MainThread);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // A new single-element array is built from the injected user permission on every call.
            return new[] { new HasAtLeastLimitedEquipmentPermission(this.userPermission) };
        }

        protected override void ExecuteCore(object parameter)
        {
            // This action runs later, with the UIApplication supplied by the plugin, so the
            // selection it reads is the one current at that time rather than at the click.
            void ActionOnClick(UIApplication ui)
            {
                var viewModelsInstance = this.scope.For<ExternalSelection>()
                    .Selection
                    .Get()
                    .Select(selection => selection.Item.ExternalElement)
                    .FirstOrDefault();

                // Only Revit instances qualify; if the selection is empty or the first selected
                // element is something else, nothing opens.
                var revitInstance = viewModelsInstance as RevitInstance;

                if (revitInstance == null)
                {
                    return;
                }

                // This resolves the spatial element that contains the instance, and that element,
                // not the instance itself, is what OpenEquipment receives.
                var spatialElement = this.containmentProvider.Value.DetermineContaning(revitInstance.RevitElement);

                this.openEquipment.Value.Execute(new RevitIdlingCommandData(ui.ActiveUIDocument.Document), spatialElement);
            }
            // ExecuteCore only enqueues the action and returns; all the work happens when the
            // plugin runs the one-time task.
            GaltenixRevitPlugin.EnqueueOneTimeTask(ActionOnClick);
        }
    }
}
