/*
 * Opens the attribute configuration selection dialog and asks the content pane to refresh once the
 * dialog closes. The overload without command data hands its work to a one-time task queued with
 * the Revit plugin. That task builds command data from the active document and calls the
 * command-data overload, which creates the window and its view model. Dependencies are held as
 * Lazy, so each is resolved only when a dialog is first shown.
 */
using System;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Panel;
using Galtenix.Components;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.Views;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Torvoza.Galtenix.ViewModel;

namespace Torvoza.Galtenix.Revit.Linking
{
    public class AttributeConfigurationDialogService : IAttributeConfigurationDialogService
    {
        private readonly Lazy<IAttributeConfigurationGrouper> grouper;
        private readonly Lazy<ICategorySelectionRegistryPersister> persister;
        private readonly Lazy<IUser> user;
        private readonly Lazy<INotThreadSafeItemCache> itemCache;
        private readonly Lazy<IAttributeConfigurationFactory> factory;
        private readonly IMessenger messenger;
        private readonly Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory;

        public AttributeConfigurationDialogService(Lazy<IAttributeConfigurationGrouper> grouper,
                                                   Lazy<ICategorySelectionRegistryPersister> persister,
                                                   Lazy<IUser> user,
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

        /// <summary>
        /// The dialog needs a document, which is taken from the UI application handed to the queued
        /// task. The dialog therefore opens when that task runs, not during this call, and it is
        /// always opened with ShowConfigOptions.ShowAllAvailableConfigs.
        /// </summary>
        public void Show(IAttributeConfiguration configuration, CanShowAllExternalAttributes canShowAllExternalAttributes = CanShowAllExternalAttributes.No)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                IRevitCommandData commandData = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                Show(commandData, ShowConfigOptions.ShowAllAvailableConfigs);

            }, EmptyTaskOwner.Instance);
            
        }

        public void Show(IRevitCommandData data, ShowConfigOptions options)
        {
            var window = new AttributeConfigurationSelectionWindow();
            // The other dependencies are resolved through Value here, but the editor view model
            // factory is passed on as the Lazy itself. CanSaveSettings is switched on for every
            // dialog opened through this method.
            var selectionVm = new AttributeConfigurationSelectionViewModel(data, options, grouper.Value, persister.Value, factory.Value, user.Value, configEditorViewModelFactory, itemCache.Value)
            {
                CanSaveSettings = true, 
            };

            DialogHelper.StaticShowModalDialog(window, selectionVm);
            // Published unconditionally after the modal call returns, so the content pane is
            // refreshed however the dialog was closed.
            messenger.Publish(new ForceRefreshContentPaneEvent());
        }
    }
}
