/*
 * View model for picking the space attribute configuration. The constructor makes itself the
 * DataContext of the given view, stores the starting configuration and wires the command. The
 * command opens an AttributeConfigurationSelectionWindow that lists only space configurations,
 * using the DI container and the current project's user and cache. OwnerViewModel is passed as the
 * dialog owner, so it is set by the caller after construction. After OK, the chosen configuration
 * replaces the stored one and the displayed name is refreshed.
 */
using System;
using System.Windows.Controls;
using Integration.Concepts;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.ViewModel;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.DI;
using Torvoza.Galtenix.Addins.Syncing;
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Revit.ViewModel
{
	public class SelectSpaceAttributeConfigurationViewModel : ViewModelBase, ISelectAttributeConfigurations
	{
		private readonly IRevitCommandData commandData;

		public SelectSpaceAttributeConfigurationViewModel(UserControl view, IAttributeConfigurationExtended spaceConfiguration, IRevitCommandData commandData)
		{
			this.View = view;
			// Binding here lets the view reach the command and the name property directly.
			this.View.DataContext = this;

			this.SpaceAttributeConfiguration = spaceConfiguration;
			this.commandData = commandData;

			this.SelectSpaceAttributeConfigurationCommand = new DelegateCommand(SelectSpaceAttributeConfiguration);
		}

		/// <summary>
		/// Gives an empty string when no configuration is set, so bound text never receives null.
		/// </summary>
		public string SpaceAttributeConfigurationName
		{
			get
			{
				if (SpaceAttributeConfiguration != null)
				{
					return SpaceAttributeConfiguration.Name;
				}
				return string.Empty;
			}
		}

		public DelegateCommand SelectSpaceAttributeConfigurationCommand
		{
			get;
			private set;
		}

		public UserControl View
		{
			get;
			private set;
		}

		public ViewModelBase OwnerViewModel
		{
			private get;
			set;
		}

		/// <summary>
		/// Always null; this selector handles space configurations only.
		/// </summary>
		public IAttributeConfigurationExtended RoomAttributeConfiguration
		{
			get { return null; }
		}

		public IAttributeConfigurationExtended SpaceAttributeConfiguration
		{
			get;
			private set;
		}

		private void SelectSpaceAttributeConfiguration(object param)
		{
			var viewModel = new AttributeConfigurationSelectionViewModel(this.commandData, ShowConfigOptions.ShowSpaceAttributeConfigs, Container.Instance.Get<IAttributeConfigurationGrouper>(),
				Container.Instance.Get<ICategorySelectionRegistryPersister>(), Container.Instance.Get<IAttributeConfigurationFactory>(), ProjectBase.CurrentInstance.CurrentUser, Container.Instance.Get<Lazy<IAttributeConfigurationEditViewModelFactory>>(), ProjectBase.CurrentInstance.Cache);
			// A dialog closed without OK keeps the current configuration; after OK the highlighted
			// configuration is taken.
			if (DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this.OwnerViewModel, viewModel) != true)
				return;
			// If OK was pressed with nothing highlighted, the previous configuration stays in
			// place.
			this.SpaceAttributeConfiguration = viewModel.SpaceAttributeConfigs.SelectedConfiguration?.Configuration ?? this.SpaceAttributeConfiguration;
			// Raised by name because the auto-property setter of SpaceAttributeConfiguration sends
			// no notification itself.
			OnPropertyChanged("SpaceAttributeConfigurationName");
		}
	}
}
