/*
 * Opens the modal attribute-configuration selection dialog for the active Revit document, then
 * asks the content pane to refresh. The overload that takes a configuration queues a one-time
 * plugin task. That task wraps the active document in idling command data and calls the second
 * overload with ShowAllAvailableConfigs. The second overload builds the window and its view model
 * from the lazily resolved dependencies, shows it modally and then publishes
 * ForceRefreshContentPaneEvent.
 */
using System;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Panel;
using Autodesk.Revit.UI;
using Desktop.Common.AttributeConfiguration;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.Views;
using IAttributeConfigurationEditViewModelFactory = Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory;

namespace Torvoza.Galtenix.Revit.Linking
{
    public class AttributeConfigurationDialogService : IAttributeConfigurationDialogService
    {
        /// <summary>
        /// Dependencies are held as Lazy and resolved through Value only when a dialog is built, so
        /// constructing the service does not create them.
        /// </summary>
        private readonly Lazy<IAttributeConfigurationGrouper> grouper;
        private readonly Lazy<ICategorySelectionRegistryPersister> persister;
        private readonly Lazy<Domain.IUser> user;
        private readonly Lazy<INotThreadSafeItemCache> itemCache;
        private readonly Lazy<IAttributeConfigurationFactory> factory;
        private readonly IMessenger messenger;
        /// <summary>
        /// Unlike the other lazies, this one is handed to the view model still wrapped, so the view
        /// model decides when the editor factory is resolved.
        /// </summary>
        private readonly Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory;

        public AttributeConfigurationDialogService(Lazy<IAttributeConfigurationGrouper> grouper,
            Lazy<ICategorySelectionRegistryPersister> persister,
            Lazy<Domain.IUser> user,
            Lazy<INotThreadSafeItemCache> itemCache,
            Lazy<IAttributeConfigurationFactory> factory,
            IMessenger messenger,
            Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory)
        {
            this.grouper = grouper;
            this.persister = persister;
            this.user = user;
            this.itemCache = itemCache;
            this.factory = factory;
            this.messenger = messenger;
            this.configEditorViewModelFactory = configEditorViewModelFactory;
        }

        public void Show(IAttributeConfiguration configuration,
            CanShowAllExternalAttributes canShowAllExternalAttributes = default(CanShowAllExternalAttributes))
        {
            // The dialog is not opened directly. It is queued so the callback receives ui, and
            // ui's active document supplies the command data.
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                IRevitCommandData commandData = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                Show(commandData, ShowConfigOptions.ShowAllAvailableConfigs);
            }, EmptyTaskOwner.Instance);
        }
        
        public void Show(IRevitCommandData data, ShowConfigOptions options)
        {
            var view = new AttributeConfigurationSelectionWindow();
            
            // CanSaveSettings is set to true so the dialog opened from this service lets the user
            // save the chosen settings.
            var viewModel = new AttributeConfigurationSelectionViewModel(
                data, options, grouper.Value, persister.Value, factory.Value, user.Value, configEditorViewModelFactory, itemCache.Value)
            {
                CanSaveSettings = true
            };

            DialogHelper.StaticShowModalDialog(view, viewModel);
            // The event is published after the modal call returns, so the content pane reloads
            // with whatever the dialog changed.
            messenger.Publish(new ForceRefreshContentPaneEvent());
        }
    }
}
