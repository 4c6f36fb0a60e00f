/*
 * Provides a Link command, available with room write rights, that links the first selected Revit
 * spatial element to an existing Room. The work runs later, in a one-time task on the plugin that
 * receives the UI application. That task reads the selection, builds the view model and shows the
 * link window. If the view model needs a model name, the task opens the options dialog instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using AddIns.Frontend.WPF;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Integration.Concepts;
using Integration.Concepts.Model;
using Languages;
using Ninject;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.View;
using Frontend.Controls.WPF.GridListView.Builders;

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    using Language = Languages.Language;
    public class LinkRoomCommand : DesktopCommand, ILinkRoomCommand
    {
        /// <summary>
        /// The value is Lazy, so the permission service is resolved only when GetMinimumPermissions
        /// first reads Value.
        /// </summary>
        private readonly Lazy<IUserPermission> userPermissions;

        public LinkRoomCommand(Mediator scope, Lazy<IUserPermission> userPermissions)
            : base(scope)
        {
            this.userPermissions = userPermissions;
        }

        /// <summary>
        /// The title to display in menus.
        /// </summary>
        public override string Title => Language.GetLang("LANG_LINK");

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastWriteRoomPermission(this.userPermissions.Value)
            };
        }

        protected override void ExecuteCore(object parameter)
        {
            // Enqueue idling task so we do not break the current transaction
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                // Only the first selected entry is used. An empty selection gives null. An Item
                // that is not ILinkedToExternalItem of IExternalItem makes the cast throw.
                var re = this.Scope.For<ExternalSelection>().Selection
                    .Get()
                    .Select(selection => ((ILinkedToExternalItem<IExternalItem>) selection.Item).ExternalElement)
                    .FirstOrDefault();
                // A null or non-spatial element ends the task without a message.
                if (!(re is RevitSpatialElement rse))
                    return;

                // Both factories come from the global container when the task runs, not from
                // constructor injection.
                var columnBuilderFactory = Frontend.Infrastructure.DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder<Room>>>();
                var templateBuilderFactory = Frontend.Infrastructure.DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder<RoomTemplate>>>();
                var data = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                RevitLinkRoomViewModelBase viewModel;
                try
                {
                    viewModel = new LinkExistingRoomViewModel(this.Scope, data, columnBuilderFactory, templateBuilderFactory, rse.RevitElement);
                }
                catch (ModelNameNotSetException)
                {
                    MessageBox.Show(Language.GetLang("LANG_THE_CONFIGURATION_YOU_ARE_USING_REQUIRES_A_MODEL"), Language.GetLang("LANG_MODEL_NAME_IS_REQUIRED"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    // After the warning, the options dialog opens modally and the task returns
                    // without showing the link window. The user must run the command again.
                    DialogHelper.StaticShowModalDialog(new OptionsWindow(), new OptionsWindowViewModel(ui.ActiveUIDocument.Document));
                    return;
                }
                var window = new LinkRoomWindow();
                DialogHelper.Show(window, viewModel);
            }); 
        }
    }
}
