/*
 * View model for choosing a room and a space attribute configuration side by side and showing how
 * the two match. The constructor binds itself to the given view, stores both configurations and
 * computes MatchDescriptions at once. Each select command opens
 * AttributeConfigurationSelectionWindow as a modal dialog owned by OwnerViewModel. An accepted
 * choice replaces that configuration, raises the change of its name and recomputes the matches.
 * Both commands read ProjectBase.CurrentInstance for the user and cache, so a project must be open
 * when either runs.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Controls;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.DI;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.ViewModel;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class SelectRoomAndSpaceAttributeConfigurationsViewModel : ViewModelBase, ISelectAttributeConfigurations
    {
        #region Fields
        private readonly IRevitCommandData commandData;
        private readonly IAttributeConfigurationGrouper grouper;
        #endregion

        #region Constructors

        public SelectRoomAndSpaceAttributeConfigurationsViewModel(UserControl view, 
            IAttributeConfigurationExtended roomConfiguration,
            IAttributeConfigurationExtended spaceConfiguration,             
            IRevitCommandData commandData, 
            IAttributeConfigurationGrouper grouper)
        {
            View = view;
            // The view binds to this instance directly, so constructing the view model is enough
            // to wire up the view.
            View.DataContext = this;
            RoomAttributeConfiguration = roomConfiguration;
            SpaceAttributeConfiguration = spaceConfiguration;
            this.commandData = commandData;
            this.grouper = grouper;
            SelectRoomAttributeConfigurationCommand = new DelegateCommand(SelectRoomAttributeConfiguration);
            SelectSpaceAttributeConfigurationCommand = new DelegateCommand(SelectSpaceAttributeConfiguration);
            // Matches are computed here so the view shows them before the user picks anything.
            RefreshMatches();
        }

        #endregion
        #region ISelectAttributeConfigurationContainer Members
        
        /// <summary>
        /// Settable from outside but read only inside, where it becomes the owner of the selection
        /// dialogs.
        /// </summary>
        public ViewModelBase OwnerViewModel { private get; set; }
        #endregion

        #region Properties
        public IAttributeConfigurationExtended RoomAttributeConfiguration { get; private set; }

        /// <summary>
        /// Returns an empty string when no room configuration is set, so the binding never receives
        /// null.
        /// </summary>
        public string RoomAttributeConfigurationName
        {
            get { return RoomAttributeConfiguration != null ? RoomAttributeConfiguration.Name : string.Empty; }
        }

        public IAttributeConfigurationExtended SpaceAttributeConfiguration { get; private set; }

        public string SpaceAttributeConfigurationName
        {
            get { return SpaceAttributeConfiguration != null ? SpaceAttributeConfiguration.Name : string.Empty; }
        }

        public DelegateCommand SelectRoomAttributeConfigurationCommand { get; private set; }

        public DelegateCommand SelectSpaceAttributeConfigurationCommand { get; private set; }

        public UserControl View { get; private set; }

        /// <summary>
        /// RefreshMatches replaces this sequence as a whole rather than changing it in place, and
        /// the view picks up the new one through the Notify call there.
        /// </summary>
        public IEnumerable<AttributeConfigurationMatchDescription> MatchDescriptions { get; private set; }
        #endregion

        #region Methods
        

        /// <summary>
        /// A new matcher is built on every call. The result is reassigned and announced with the
        /// expression-based Notify, which names the property without a string.
        /// </summary>
        private void RefreshMatches()
        {            
            var matcher = new RoomAndSpaceAttributeConfigurationMatcher();
            MatchDescriptions = matcher.GetConfigurationMatchDescriptions(RoomAttributeConfiguration, SpaceAttributeConfiguration);
            Notify(() => MatchDescriptions);
        }

        private void SelectRoomAttributeConfiguration(object param)
        {
            // Only the command data and grouper come from the constructor. The other dialog
            // dependencies are fetched from the container on each command run.
            var viewModel = new Revit.ViewModel.AttributeConfiguration.AttributeConfigurationSelectionViewModel(commandData, 
                ShowConfigOptions.ShowRoomAttributeConfigs, 
                grouper,                 
                Container.Instance.Get<ICategorySelectionRegistryPersister>(),
                Container.Instance.Get<IAttributeConfigurationFactory>(), 
                ProjectBase.CurrentInstance.CurrentUser,
                Container.Instance.Get<Lazy<IAttributeConfigurationEditViewModelFactory>>(),
                ProjectBase.CurrentInstance.Cache);

            // The dialog's selection is taken only after OK; without OK or a selected
            // configuration the current choice is kept.
            if (DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(OwnerViewModel, viewModel) != true
                || viewModel.RoomAttributeConfigs.SelectedConfiguration == null)
                return;
            RoomAttributeConfiguration = viewModel.RoomAttributeConfigs.SelectedConfiguration.Configuration;
            // The name property has no setter, so its change is raised by hand after the
            // configuration is replaced. The matches are then recomputed against the unchanged
            // space configuration.
            OnPropertyChanged("RoomAttributeConfigurationName");
            RefreshMatches();
        }

        private void SelectSpaceAttributeConfiguration(object param)
        {
            // Same dependencies as the room command, but ShowSpaceAttributeConfigs makes the
            // dialog offer space configurations.
            var viewModel = new Revit.ViewModel.AttributeConfiguration.AttributeConfigurationSelectionViewModel(commandData, 
                ShowConfigOptions.ShowSpaceAttributeConfigs,
                grouper,                 
                Container.Instance.Get<ICategorySelectionRegistryPersister>(),
                Container.Instance.Get<IAttributeConfigurationFactory>(), 
                ProjectBase.CurrentInstance.CurrentUser,
                Container.Instance.Get<Lazy<IAttributeConfigurationEditViewModelFactory>>(),
                ProjectBase.CurrentInstance.Cache);

            // Same handling as the room branch: the current choice is kept without OK or a selection.
            if (DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(OwnerViewModel, viewModel) != true
                || viewModel.SpaceAttributeConfigs?.SelectedConfiguration == null)
                return;
            SpaceAttributeConfiguration = viewModel.SpaceAttributeConfigs.SelectedConfiguration.Configuration;
            // The space name change is raised by hand for the same reason as on the room side,
            // before the matches are recomputed.
            OnPropertyChanged("SpaceAttributeConfigurationName");
            RefreshMatches();
        }
        #endregion        
    }
}
