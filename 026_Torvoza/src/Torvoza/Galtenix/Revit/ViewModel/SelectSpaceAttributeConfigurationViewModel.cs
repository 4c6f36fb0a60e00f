/*
 * Lets the user pick the space attribute configuration through a modal selection window and holds
 * the chosen one for display. The constructor makes this object the view's data context and binds
 * the select command to SelectSpaceAttributeConfiguration. That method builds a selection view
 * model limited to space configurations and shows it, then stores the picked configuration and
 * refreshes the bound name. Only spaces are handled, so the room configuration is always null.
 */
using System;
using System.Windows.Controls;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.WPF.ViewModel;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.Views;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class SelectSpaceAttributeConfigurationViewModel : ViewModelBase, ISelectAttributeConfigurations
    {
        private readonly IRevitCommandData commandData;


        public SelectSpaceAttributeConfigurationViewModel(
            UserControl view,
            IAttributeConfigurationExtended spaceConfiguration,
            IRevitCommandData commandData)
        {
            // The view is bound to this view model here, so its bindings resolve against the
            // properties below.
            View = view;
            View.DataContext = this;

            SpaceAttributeConfiguration = spaceConfiguration;
            this.commandData = commandData;
            SelectSpaceAttributeConfigurationCommand = new DelegateCommand(SelectSpaceAttributeConfiguration);
        }


        /// <summary>
        /// Yields an empty string while no configuration is set, so a bound label shows nothing
        /// instead of failing.
        /// </summary>
        public string SpaceAttributeConfigurationName
        {
            get
            {
                return SpaceAttributeConfiguration != null ? SpaceAttributeConfiguration.Name : string.Empty;
            }
        }

        public DelegateCommand SelectSpaceAttributeConfigurationCommand { get; private set; }
        public UserControl View { get; private set; }
        /// <summary>
        /// Used only as the owner of the selection dialog, so it should be set before the command
        /// runs.
        /// </summary>
        public ViewModelBase OwnerViewModel { private get; set; }
        public IAttributeConfigurationExtended RoomAttributeConfiguration { get { return null; } }
        public IAttributeConfigurationExtended SpaceAttributeConfiguration { get; private set; }


        private void SelectSpaceAttributeConfiguration(object param)
        {
            // Dependencies come from the DI container and the current project, and
            // ShowSpaceAttributeConfigs limits the window to space configurations.
            var attributeConfigurationSelectionVM = new AttributeConfigurationSelectionViewModel(
                commandData,
                ShowConfigOptions.ShowSpaceAttributeConfigs,
                Container.Instance.Get<IAttributeConfigurationGrouper>(),
                Container.Instance.Get<ICategorySelectionRegistryPersister>(),
                Container.Instance.Get<IAttributeConfigurationFactory>(),
                ProjectBase.CurrentInstance.CurrentUser,
                Container.Instance.Get<Lazy<Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory>>(),
                ProjectBase.CurrentInstance.Cache);
            // Blocks until the selection window closes; the configuration is read only after that,
            // and only when the dialog was closed with OK.
            if (Frontend.WPF.Dialogs.DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(OwnerViewModel, attributeConfigurationSelectionVM) != true
                || attributeConfigurationSelectionVM.SpaceAttributeConfigs.SelectedConfiguration == null)
            {
                return;
            }

            // Only the name gets a change notification, so bindings that read
            // SpaceAttributeConfiguration directly are not refreshed.
            SpaceAttributeConfiguration = attributeConfigurationSelectionVM.SpaceAttributeConfigs.SelectedConfiguration.Configuration;

            OnPropertyChanged("SpaceAttributeConfigurationName");
        }
    }
}
