/*
 * Lets the user pick one attribute configuration for rooms and one for spaces, and shows how the
 * two match. The given view gets this object as its data context. Each command opens the shared
 * selection dialog, filtered to rooms or to spaces. After an accepted dialog, the chosen
 * configuration replaces the old one, its name property is raised and the match descriptions are
 * rebuilt from the current pair. The constructor builds them once so the view has data before any
 * selection.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Controls;
using Desktop.Common.AttributeConfiguration;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.Views;
using IAttributeConfigurationEditViewModelFactory = Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory;


namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// Fills both configurations of ISelectAttributeConfigurations, unlike the room-only selector,
    /// whose space configuration is null.
    /// </summary>
    public class SelectRoomAndSpaceAttributeConfigurationsViewModel : ViewModelBase, ISelectAttributeConfigurations
    {
        readonly IRevitCommandData commandData;
        readonly IAttributeConfigurationGrouper grouper;

        public SelectRoomAndSpaceAttributeConfigurationsViewModel(UserControl view, IAttributeConfigurationExtended roomConfiguration, IAttributeConfigurationExtended spaceConfiguration, IRevitCommandData commandData, IAttributeConfigurationGrouper grouper)
        {
            View = view;
            // Setting DataContext here makes the passed view's bindings read this object's
            // properties.
            View.DataContext = this;
            RoomAttributeConfiguration = roomConfiguration;
            SpaceAttributeConfiguration = spaceConfiguration;
            // commandData and grouper are kept for the dialogs opened later; the other dialog
            // dependencies come from the container on each click.
            this.commandData = commandData;
            this.grouper = grouper;

            SelectRoomAttributeConfigurationCommand = new DelegateCommand(SelectRoomAttributeConfiguration);
            SelectSpaceAttributeConfigurationCommand = new DelegateCommand(SelectSpaceAttributeConfiguration);

            // Computed once so MatchDescriptions is set before any selection is made.
            RefreshMatches();
        }

        /// <summary>
        /// Settable from outside but read only as the owner of the selection dialogs.
        /// </summary>
        public ViewModelBase OwnerViewModel { private get; set; }
        public IAttributeConfigurationExtended RoomAttributeConfiguration { get; private set; }

        public string RoomAttributeConfigurationName
        {
            get
            {
                if (RoomAttributeConfiguration != null)
                    return RoomAttributeConfiguration.Name;
                return string.Empty;
            }
        }

        public IAttributeConfigurationExtended SpaceAttributeConfiguration { get; private set; }

        public string SpaceAttributeConfigurationName
        {
            get
            {
                if (SpaceAttributeConfiguration != null)
                    return SpaceAttributeConfiguration.Name;
                return string.Empty;
            }
        }

        public DelegateCommand SelectRoomAttributeConfigurationCommand { get; private set; }
        public DelegateCommand SelectSpaceAttributeConfigurationCommand { get; private set; }
        public UserControl View { get; private set; }
        public IEnumerable<AttributeConfigurationMatchDescription> MatchDescriptions { get; private set; }

        /// <summary>
        /// A new matcher is made on every call, so nothing carries over between refreshes. Notify
        /// then tells the view that the whole MatchDescriptions sequence was replaced.
        /// </summary>
        private void RefreshMatches()
        {
            var matcher = new RoomAndSpaceAttributeConfigurationMatcher();
            MatchDescriptions = matcher.GetConfigurationMatchDescriptions(RoomAttributeConfiguration, SpaceAttributeConfiguration);

            Notify<IEnumerable<AttributeConfigurationMatchDescription>>(() => MatchDescriptions);
        }

        private void SelectRoomAttributeConfiguration(object param)
        {
            // A fresh dialog view model is built on each click, using the current project's user
            // and cache. ProjectBase.CurrentInstance must be set here, or reading CurrentUser
            // throws.
            var viewModel = new AttributeConfigurationSelectionViewModel(this.commandData,
                ShowConfigOptions.ShowRoomAttributeConfigs,
                this.grouper,
                Container.Instance.Get<ICategorySelectionRegistryPersister>(),
                Container.Instance.Get<IAttributeConfigurationFactory>(),
                ProjectBase.CurrentInstance.CurrentUser,
                Container.Instance.Get<System.Lazy<IAttributeConfigurationEditViewModelFactory>>(), ProjectBase.CurrentInstance.Cache);

            // The owner is taken from OwnerViewModel; if it has not been set, the dialog is shown
            // without an owner.
            // A dialog closed without OK keeps the current room setup; after OK it is replaced by
            // what the dialog has selected, or kept when nothing is selected.
            if (Frontend.WPF.Dialogs.DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(OwnerViewModel, viewModel) != true)
                return;
            RoomAttributeConfiguration = viewModel.RoomAttributeConfigs.SelectedConfiguration?.Configuration ?? RoomAttributeConfiguration;
            // The name is raised by string because it is computed from RoomAttributeConfiguration,
            // whose private setter sends no notification.
            OnPropertyChanged("RoomAttributeConfigurationName");

            // Matches are rebuilt after every accepted dialog, even when the old configuration was
            // kept.
            RefreshMatches();
        }

        private void SelectSpaceAttributeConfiguration(object param)
        {
            // Same as the room command except for the space filter; the result is read from
            // SpaceAttributeConfigs.
            var viewModel = new AttributeConfigurationSelectionViewModel(this.commandData,
                ShowConfigOptions.ShowSpaceAttributeConfigs, 
                this.grouper,
                Container.Instance.Get<ICategorySelectionRegistryPersister>(),
                Container.Instance.Get<IAttributeConfigurationFactory>(),
                ProjectBase.CurrentInstance.CurrentUser,
                Container.Instance.Get<System.Lazy<IAttributeConfigurationEditViewModelFactory>>(), ProjectBase.CurrentInstance.Cache);

            // A dialog closed without OK keeps the current space setup; after OK it is replaced by
            // what the dialog has selected, or kept when nothing is selected.
            if (Frontend.WPF.Dialogs.DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(OwnerViewModel, viewModel) != true)
                return;
            SpaceAttributeConfiguration = viewModel.SpaceAttributeConfigs.SelectedConfiguration?.Configuration ?? SpaceAttributeConfiguration;
            OnPropertyChanged("SpaceAttributeConfigurationName");

            RefreshMatches();
        }
    }
}
