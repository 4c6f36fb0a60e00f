/*
 * Room-only counterpart of the room-and-space selector. It binds itself to the given view, keeps
 * one room attribute configuration and lets the user replace it through
 * AttributeConfigurationSelectionWindow. SpaceAttributeConfiguration always returns null, and no
 * match descriptions are computed.
 */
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
using System;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class SelectRoomAttributeConfigurationViewModel : ViewModelBase, ISelectAttributeConfigurations
    {
        #region Fields

        private readonly IRevitCommandData commandData;

        #endregion

        #region Constructors

        public SelectRoomAttributeConfigurationViewModel(UserControl view, IAttributeConfigurationExtended roomConfiguration, IRevitCommandData commandData)
        {
            View = view;
            // Assigning DataContext here wires up the view as soon as the view model exists.
            View.DataContext = this;
            RoomAttributeConfiguration = roomConfiguration;
            this.commandData = commandData;
            SelectRoomAttributeConfigurationCommand = new DelegateCommand(SelectRoomAttributeConfiguration);
        }

        #endregion

        #region Properties

        public string RoomAttributeConfigurationName
        {
            get { return RoomAttributeConfiguration != null ? RoomAttributeConfiguration.Name : string.Empty; }
        }

        public DelegateCommand SelectRoomAttributeConfigurationCommand { get; private set; }

        public UserControl View { get; private set; }

        #endregion

        #region ISelectAttributeConfigurationContainer Members

        /// <summary>
        /// Settable from outside but read only inside, as the owner of the selection dialog.
        /// </summary>
        public ViewModelBase OwnerViewModel { private get; set; }
        public IAttributeConfigurationExtended RoomAttributeConfiguration { get; private set; }

        /// <summary>
        /// Always null, because this selector has no space side. Callers reading it through the
        /// interface get no space configuration.
        /// </summary>
        public IAttributeConfigurationExtended SpaceAttributeConfiguration
        {
            get
            {
                return null;
            }
        }
        #endregion

        #region Methods

        private void SelectRoomAttributeConfiguration(object param)
        {
            // Unlike the room-and-space variant, the grouper is also taken from the container,
            // since this class is constructed without one. ProjectBase.CurrentInstance is read for
            // the user and cache, so a project must be open when the command runs.
            var viewModel = new Revit.ViewModel.AttributeConfiguration.AttributeConfigurationSelectionViewModel(commandData, 
                ShowConfigOptions.ShowRoomAttributeConfigs, 
                Container.Instance.Get<IAttributeConfigurationGrouper>(),                 
                Container.Instance.Get<ICategorySelectionRegistryPersister>(),
                Container.Instance.Get<IAttributeConfigurationFactory>(), 
                ProjectBase.CurrentInstance.CurrentUser,
                Container.Instance.Get<Lazy<IAttributeConfigurationEditViewModelFactory>>(),
                ProjectBase.CurrentInstance.Cache);

            // Keeps the current configuration if the dialog closes without OK or without a selected room configuration.
            if (DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(OwnerViewModel, viewModel) != true)
                return;
            var selected = viewModel.RoomAttributeConfigs.SelectedConfiguration;
            if (selected == null)
                return;
            RoomAttributeConfiguration = selected.Configuration;
            // The name property has no setter, so its change notification is raised by hand after
            // the configuration is replaced.
            OnPropertyChanged("RoomAttributeConfigurationName");
        }
        #endregion
    }
}
