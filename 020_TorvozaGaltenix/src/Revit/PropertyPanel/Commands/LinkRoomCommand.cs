/*
 * This command opens a window for linking the selected Revit space to an existing Galtenix room.
 * Execution does not act at once: it enqueues a one-time task with GaltenixRevitPlugin. When that
 * task runs, it reads the first selected external element and builds a LinkExistingRoomViewModel
 * from the active document and two column-builder factories taken from the global container. It
 * then shows a LinkRoomWindow. If the view model throws ModelNameNotSetException, the user is
 * warned and sent to the options dialog instead.
 */
using Desktop.Common;
using Desktop.Common.Commands;

using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;

using Torvoza.Galtenix.Language;

using Infrastructure;
using Infrastructure.DI;

using System.Windows;
using Frontend.Controls.WPF.GridListView.Builders;

using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;

using Integration.Concepts;
using Integration.Concepts.Model;
using AddIns.Frontend.WPF;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF.ContextMenu;
using Torvoza.Galtenix.Revit.ExternalCommands;
using Torvoza.Galtenix.Revit.RevitServices;
using Infrastructure.ORM;
using Torvoza.Galtenix.View;
using Domain;

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    using Language = Torvoza.Galtenix.Language.Language;
    public class LinkRoomCommand : DesktopCommand, ILinkRoomCommand
    {
        /// <summary>
        /// Value is read only inside GetMinimumPermissions, so constructing the command does not
        /// resolve the permission service.
        /// </summary>
        private readonly Lazy<IUserPermission> userPermissions;

        public LinkRoomCommand(Mediator scope, Lazy<IUserPermission> userPermissions) : base(scope)
        {
            this.userPermissions = userPermissions;
        }

        // Title
        // ##################################################################
        public override string Title => Language.GetLang("LANG_LINK");

        // Permissions
        // ##################################################################
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // Requires at least write permission on rooms; a new one-element list is built on each
            // call.
            return new List<IStaticPermissionCheck> { new Desktop.Common.Commands.StaticRules.HasAtLeastWriteRoomPermission(userPermissions.Value) };
        }

        // Execute
        // ##################################################################
        protected override void ExecuteCore(object parameter)
        {
            // The lambda runs later, outside this call, and reaches the active document through
            // its ui argument; the selection check inside it therefore sees the selection at that
            // later time. An empty selection or a first element that is not a RevitSpatialElement
            // ends the task without any window.
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                // find defining selected space
                if (!(Scope.For<ExternalSelection>().Selection.Get().Select(selection => selection.Item.ExternalElement).FirstOrDefault() is RevitSpatialElement revitSpace)) return;

                // create LinkRoomWindow
                var roomColumnBuilder = Container.Instance.Get<IInjectionFactory<IColumnBuilder<Room>>>();
                // Both factories come from the static container rather than the constructor, so
                // they are looked up each time the task runs.
                var roomTemplateColumnBuilder = Container.Instance.Get<IInjectionFactory<IColumnBuilder<RoomTemplate>>>();
                var commandData = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                RevitLinkRoomViewModelBase viewModel;
                // Only ModelNameNotSetException from the view-model constructor is handled here;
                // any other exception leaves the task unhandled at this level.
                try
                {
                    viewModel = new LinkExistingRoomViewModel(Scope, commandData, roomColumnBuilder, roomTemplateColumnBuilder, revitSpace.RevitElement);
                }
                catch(ModelNameNotSetException)
                {
                    MessageBox.Show(Language.GetLang("LANG_THE_CONFIGURATION_YOU_ARE_USING_REQUIRES_A_MODEL"), Language.GetLang("LANG_MODEL_NAME_IS_REQUIRED"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    // After the warning, the options window opens modally for the active document.
                    // The method then returns without showing the link window, so the user has to
                    // run the command again once a model name is set.
                    DialogHelper.StaticShowModalDialog(new OptionsWindow(), new OptionsWindowViewModel(ui.ActiveUIDocument.Document));
                    return;
                }
                var view = new LinkRoomWindow();

                // show window
                DialogHelper.Show(view, viewModel, true);
            });
        }
    }
}
