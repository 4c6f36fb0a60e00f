/*
 * Room-only counterpart of the room-and-space selector: it sets itself as the data context of the
 * given view and lets the user replace the room attribute configuration through the shared
 * selection dialog. It reports no space configuration and builds no match descriptions. It keeps
 * no grouper and takes one from the container each time the dialog opens.
 */
using System.Windows.Controls;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.WPF.ViewModel;
using Integration.Concepts;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.Views;
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class SelectRoomAttributeConfigurationViewModel : ViewModelBase, ISelectAttributeConfigurations
    {
        readonly IRevitCommandData commandData;

        public SelectRoomAttributeConfigurationViewModel(UserControl view, IAttributeConfigurationExtended roomConfiguration, IRevitCommandData commandData)
        {
            this.View = view;
            // The view's bindings read the properties of this object, so the name text follows
            // RoomAttributeConfiguration.
            view.DataContext = this;
            RoomAttributeConfiguration = roomConfiguration;
            this.commandData = commandData;

            SelectRoomAttributeConfigurationCommand = new DelegateCommand(SelectRoomAttributeConfiguration);
        }

        public string RoomAttributeConfigurationName
        {
            get
            {
                if (RoomAttributeConfiguration != null)
                    return RoomAttributeConfiguration.Name;
                return string.Empty;
            }
        }

        public DelegateCommand SelectRoomAttributeConfigurationCommand { get; private set; }
        public UserControl View { get; private set; }
        public ViewModelBase OwnerViewModel { private get; set; }
        public IAttributeConfigurationExtended RoomAttributeConfiguration { get; private set; }

        /// <summary>
        /// Always null, so callers through ISelectAttributeConfigurations get no space
        /// configuration from this selector.
        /// </summary>
        public IAttributeConfigurationExtended SpaceAttributeConfiguration
        {
            get { return null; }
        }

        private void SelectRoomAttributeConfiguration(object param)
        {
            // Apart from commandData, every dependency comes from the container or the current
            // project on each click, so ProjectBase.CurrentInstance must be set when the command
            // runs.
            var viewModel = new AttributeConfigurationSelectionViewModel(this.commandData, ShowConfigOptions.ShowRoomAttributeConfigs,
                Container.Instance.Get<IAttributeConfigurationGrouper>(),
                Container.Instance.Get<ICategorySelectionRegistryPersister>(), 
                Container.Instance.Get<IAttributeConfigurationFactory>(),
                ProjectBase.CurrentInstance.CurrentUser,
                Container.Instance.Get<System.Lazy<Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory>>(),
                ProjectBase.CurrentInstance.Cache);

            // A dialog closed without OK keeps the current room setup; after OK it is replaced by
            // what the dialog has selected, or kept when nothing is selected.
            if (Frontend.WPF.Dialogs.DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(OwnerViewModel, viewModel) != true)
                return;
            RoomAttributeConfiguration = viewModel.RoomAttributeConfigs.SelectedConfiguration?.Configuration ?? RoomAttributeConfiguration;
            // Raised by name because RoomAttributeConfigurationName is computed and the
            // auto-property setter sends no change notification.
            OnPropertyChanged("RoomAttributeConfigurationName");
        }
    }
}
