/*
 * Edits attribute configurations in a WPF window. It lists the configurations and shows the linked
 * elements of the selected one. The user links a database attribute, picked in the embedded
 * attribute picker, with an unlinked external attribute, and each link, unlink or flag change is
 * persisted at once through the configuration and element persisters. Assigning
 * SelectedAttributeConfiguration rebuilds the configuration, replaces the LinkedAttributes and
 * ExternalAttributesNotLinked collections and their grouped views, and hides already linked
 * attributes in the picker. The three selections (picker attribute, external attribute and linked
 * element) decide which commands can run, so their setters raise CanExecuteChanged. On window
 * closing the item caches are cleared and the selected configuration is rebuilt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Frontend.Controls.WPF.AttributePicker;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.WPF;
using Frontend.WPF.Services;
using Frontend.WPF.ViewModel;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Language;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM;
using Ninject;
using Domain;
using Domain.Services;

namespace Torvoza.Galtenix.ViewModel
{
	/// <summary>
	/// Change notifications go through the base class's OnPropertyChanged and Notify, and window
	/// closing arrives through its HandleWindowClosing override.
	/// </summary>
	public class AttributeConfigurationEditViewModel : ViewModelBase
	{
		private readonly IAttributeConfigurationBuilderWrite configurationBuilder;
		private readonly DefaultAttributeConfiguration defaultConfig;
		private readonly IConfigurationAttributeDefinitionManager galtenixAttributeManager;
		/// <summary>
		/// The lazy services are resolved on first use only: the provider by the X-button close,
		/// the item cache by closing and deleting, and the message box service by delete
		/// confirmation.
		/// </summary>
		private readonly Lazy<ILinkedItemAttributeConfigurationProvider> currentConfigProvider;
		private readonly Lazy<IItemCache> itemCache;
		private readonly Lazy<IMessageBoxService> messageBoxService;
		private readonly IAttributeConfigurationPersister configurationPersister;
		private readonly IAttributeConfigurationElementPersister elementPersister;
		private readonly IExternalAttributeCreator externalAttributeCreator;
		/// <summary>
		/// Never null after construction. Definitions whose StringId is listed here are reported to
		/// the picker as not available.
		/// </summary>
		private readonly IEnumerable<IAttributeDefinition> invalidSyncAttributeDefinitions;
		/// <summary>
		/// Never null after construction. These external definitions are left out of
		/// ExternalAttributesNotLinked on every selection.
		/// </summary>
		private readonly IEnumerable<IExternalAttributeDefinition> invalidExternalAttributeDefinitions;
		private readonly IExternalAttributeManager externalAttributeManager;
		/// <summary>
		/// Backing field for SelectedAttributeConfiguration. The link and create methods read it
		/// directly.
		/// </summary>
		private AttributeConfigurationViewModel configuration;
		/// <summary>
		/// Together with isDefault, it mirrors the selected configuration's flags. The
		/// SelectedAttributeConfiguration setter loads them straight into the fields, which
		/// bypasses the property setters and their saves.
		/// </summary>
		private bool isAvailableToUsers;
		private bool isDefault;
		/// <summary>
		/// True only while CreateNewAttributeConfiguration selects the configuration it just made.
		/// It suppresses the validation error box for that selection.
		/// </summary>
		private bool newConfig;
		private AvailableGaltenixAttributeViewModel selectedGaltenixAttributesNotLinked;
		private AttributeConfigurationElementViewModel selectedLinkedAttribute;
		private IExternalAttributeDefinition selectedExternalAttributeNotLinked;
		private string externalAttributeFilter;
		private IEmbeddableAttributePickerViewModel galtenixAttributesViewModel;

		/// <summary>
		/// The order matters here. Commands and the picker view model must exist before
		/// SelectedAttributeConfiguration is assigned, because its setter raises CanExecuteChanged
		/// and calls HideIfExists. The configurations must not be empty, or the final First()
		/// fallback throws InvalidOperationException.
		/// </summary>
		public AttributeConfigurationEditViewModel(IEnumerable<AttributeConfiguration> configurations, string selectConfigurationName,
			IAttributeConfigurationBuilderWrite configurationBuilder, IExternalAttributeManager externalAttributeManager,
			IConfigurationAttributeDefinitionManager galtenixAttributeManager, string title, bool newButtonVisible, string externalParameterName, 
			IUserPermission currentUser, IEmbeddableAttributePickerViewModelFactory attributePickerFactory, Lazy<ILinkedItemAttributeConfigurationProvider> currentConfigProvider, 
			Lazy<IItemCache> itemCache, Lazy<IMessageBoxService> messageBoxService, IAttributeConfigurationPersister configurationPersister, IAttributeConfigurationElementPersister elementPersister, 
			IExternalAttributeCreator externalAttributeCreator, IEnumerable<IAttributeDefinition> invalidSyncAttributeDefinitions = null,
			IEnumerable<IExternalAttributeDefinition> invalidExternalAttributeDefinitions = null, string warningMessage = null)
		{
			Title = title;
			OnPropertyChanged("Title");
			ExternalParameterName = externalParameterName;
			WarningMessage = warningMessage;
			this.configurationBuilder = configurationBuilder;
			this.externalAttributeManager = externalAttributeManager;
			this.galtenixAttributeManager = galtenixAttributeManager;
			this.configurationPersister = configurationPersister;
			this.currentConfigProvider = currentConfigProvider;
			this.itemCache = itemCache;
			this.messageBoxService = messageBoxService;
			this.elementPersister = elementPersister;
			this.externalAttributeCreator = externalAttributeCreator;

			// Null arguments become empty lists, so later Select and Contains calls need no null
			// checks.
			this.invalidSyncAttributeDefinitions = invalidSyncAttributeDefinitions ?? new List<IAttributeDefinition>();
			this.invalidExternalAttributeDefinitions = invalidExternalAttributeDefinitions ?? new List<IExternalAttributeDefinition>();

			// Each configuration is wrapped in a view model that shares the same persister.
			AttributeConfigurations = new ObservableCollection<AttributeConfigurationViewModel>(configurations.Select(c => new AttributeConfigurationViewModel(this.configurationPersister, c)));
			// This is the first DefaultAttributeConfiguration instance, or null if there is none.
			// The IsDefault setter calls it after changing flags.
			defaultConfig = configurations.OfType<DefaultAttributeConfiguration>().FirstOrDefault();

			DeleteAttributeConfigurationCommand = new DelegateCommand(DeleteAttributeConfiguration, CanDeleteAttributeConfigurationExecute);
			LinkAttributeToRevitCommand = new DelegateCommand(LinkAttributeToRevit, CanLinkAttributeToRevitExecute);
			LinkAttributeToGaltenixCommand = new DelegateCommand(LinkAttributeToGaltenix, CanLinkAttributeToGaltenixExecute);
			LinkKeyAttributeCommand = new DelegateCommand(LinkKeyAttribute, CanLinkKeyAttributeExecute);
			UnlinkAttributeCommand = new DelegateCommand(UnlinkAttribute, CanUnlinkAttributeExecute);
			CreateExternalAttributeCommand = new DelegateCommand(CreateExternalAttribute, CanCreateExternalAttribute);
			CloseCommand = new DelegateCommand(o => Close());

			CloseFromXButtonCommand = new DelegateCommand(o =>
			{
				// Closing through the X button clears the provider's cached default configuration
				// for the picker's entity type. CloseCommand only calls Close.
				this.currentConfigProvider.Value.ClearCachedDefaultConfigIfSet(this.galtenixAttributeManager.DescriptorBuilder.EntityType);
			});

			// The button is visible only when the caller allows it and a creator exists. Without a
			// creator, the description is empty too.
			CreateExternalAttributeButtonVisibility = newButtonVisible && this.externalAttributeCreator != null ? Visibility.Visible : Visibility.Collapsed;
			CreateExternalAttributeDescription = this.externalAttributeCreator != null ? this.externalAttributeCreator.Description : string.Empty;

			// UserCanCreateNewConfiguration is get-only, so this is its only assignment.
			// Non-admins keep false, and CreateNewAttributeConfiguration then throws.
			if (currentUser.IsAddonAdmin)
			{
				UserCanCreateNewConfiguration = true;
			}

			// The picker calls back into IsAttributeInUse, which reads LinkedAttributes. That
			// collection is still null until the first selection below.
			attributePickerFactory.RegisterInUseCheck(IsAttributeInUse);

			// The check is evaluated per call against the invalid list. An attribute is available
			// unless its StringId matches one of the invalid definitions.
			attributePickerFactory.RegisterIsAvailableCheck((stringId) => !(this.invalidSyncAttributeDefinitions).Select(ad => ad.StringId).Contains(stringId) );
			attributePickerFactory.RegisterRuntimeAttributes(galtenixAttributeManager.GetRuntimeAttributes());
			GaltenixAttributesViewModel = attributePickerFactory.CreateViewModel();

			galtenixAttributesViewModel.SelectionChanged += OnTreeStructureSelectionChanged;

			// Fallback order: the named configuration, then one flagged IsDefault, then the
			// DefaultAttributeConfiguration instance, then the first entry. For example, if "X" is
			// not found and no flag is set in [A, Default], Default is chosen.
			var configToSelect = AttributeConfigurations.FirstOrDefault(x => x.Configuration.Name == selectConfigurationName);

			if (configToSelect == null)
			{
				configToSelect = AttributeConfigurations.FirstOrDefault(x => x.IsDefault) ??
								 AttributeConfigurations.FirstOrDefault(x => x.Configuration is DefaultAttributeConfiguration) ??
								 AttributeConfigurations.First();
			}

			// Assigning through the property runs the full load of linked and unlinked attributes.
			SelectedAttributeConfiguration = configToSelect;


		}

		public ObservableCollection<AttributeConfigurationViewModel> AttributeConfigurations { get; set; }

		public IEmbeddableAttributePickerViewModel GaltenixAttributesViewModel
		{
			get
			{
				return galtenixAttributesViewModel;
			}
			private set
			{
				galtenixAttributesViewModel = value;
				Notify("GaltenixAttributesViewModel");
			}
		}

		public DelegateCommand CloseCommand { get; set; }

		public DelegateCommand CloseFromXButtonCommand { get; set; }

		public DelegateCommand CreateExternalAttributeCommand { get; set; }

		public DelegateCommand DeleteAttributeConfigurationCommand { get; set; }

		/// <summary>
		/// Availability is written to the selected configuration and saved immediately. This setter
		/// does not raise its own property change.
		/// </summary>
		public bool IsAvailableToUsers
		{
			get { return isAvailableToUsers; }
			set
			{
				isAvailableToUsers = value;
				SelectedAttributeConfiguration.Configuration.AvailableToUsers = isAvailableToUsers;
				SaveConfiguration(SelectedAttributeConfiguration);

				// Withdrawing availability from the default configuration also clears default
				// through IsDefault, which saves a second time.
				if (!SelectedAttributeConfiguration.Configuration.AvailableToUsers && SelectedAttributeConfiguration.Configuration.IsDefault)
				{
					IsDefault = false;
				}

				OnPropertyChanged("IsDefaultEnabled");
			}
		}

		/// <summary>
		/// Read-only configurations cannot change availability.
		/// </summary>
		public bool IsAvailableToUsersEnabled { get { return SelectedAttributeConfiguration != null && !SelectedAttributeConfiguration.Configuration.IsReadOnly; } }


		/// <summary>
		/// Setting true makes the selected configuration the only default among the writable ones.
		/// Only configurations whose flags actually changed are saved. For example, with A as
		/// default and B selected, A is saved with false and B with true. Setting false clears and
		/// saves only the selected configuration.
		/// </summary>
		public bool IsDefault
		{
			get { return isDefault; }
			set
			{

				isDefault = value;

				if (isDefault)
				{
					foreach (var config in AttributeConfigurations)
					{
						// Read-only configurations keep whatever default flag they already have.
						if (config.Configuration.IsReadOnly) continue;

						config.Configuration.IsDefault = Equals(config, SelectedAttributeConfiguration);

						if (config.Configuration.IsModified)
						{
							SaveConfiguration(config);
						}
					}
				}
				else
				{
					SelectedAttributeConfiguration.Configuration.IsDefault = isDefault;
					SaveConfiguration(SelectedAttributeConfiguration);
				}

				// Skipped when no DefaultAttributeConfiguration was passed to the constructor.
				defaultConfig?.UpdateDefaultAndAvailableStatus();

				OnPropertyChanged("IsDefault");

			}
		}

		/// <summary>
		/// A configuration can only be made default while it is writable and available to users.
		/// </summary>
		public bool IsDefaultEnabled
		{
			get
			{
				if (IsAvailableToUsersEnabled && IsAvailableToUsers)
				{
					return true;
				}

				return false;
			}
		}

		private void SaveConfiguration(AttributeConfigurationViewModel config)
		{
			configurationPersister.Save(config.Configuration);
		}

		public string WarningMessage { get; }

		public DelegateCommand LinkAttributeToGaltenixCommand { get; set; }

		public DelegateCommand LinkAttributeToRevitCommand { get; set; }

		public DelegateCommand LinkKeyAttributeCommand { get; set; }

		public ObservableCollection<AttributeConfigurationElementViewModel> LinkedAttributes { get; private set; }

		public ObservableCollection<IExternalAttributeDefinition> ExternalAttributesNotLinked { get; private set; }

		public bool ShowExampleValue { get; set; }

		/// <summary>
		/// The filter is attached to the default view of the collection instance current when this
		/// is set. SelectedAttributeConfiguration creates a new collection, whose view starts
		/// unfiltered.
		/// </summary>
		public string ExternalAttributesFilter
		{
			get { return externalAttributeFilter; }
			set
			{
				CollectionViewSource.GetDefaultView(ExternalAttributesNotLinked).Filter = o =>
				{
					// Upper-casing both sides gives a case-insensitive substring match on Label or
					// LabelDescription. For example, the input "wal" matches the label "Wall
					// Height".
					var inputUpper = value.ToUpper();
					var revitAttrib = (IExternalAttributeDefinition) o;
					return revitAttrib.Label.ToUpper().Contains(inputUpper) ||
						   (revitAttrib.LabelDescription != null && revitAttrib.LabelDescription.ToUpper().Contains(inputUpper));
				};
				externalAttributeFilter = value;
			}
		}

		public AttributeConfigurationViewModel SelectedAttributeConfiguration
		{
			get { return configuration; }
			set
			{
				configuration = value;
				// The rebuild runs first, so Elements and NotLinkedModelElements reflect the
				// current state before the collections are built from them.
				configuration.Configuration.ReBuild(externalAttributeManager);
				LinkedAttributes = new ObservableCollection<AttributeConfigurationElementViewModel>(configuration.Configuration.Elements.Select(e => new AttributeConfigurationElementViewModel(e)));

				// The invalid external definitions are excluded using their default equality in
				// Contains.
				var availableExternalAttributes = configuration.Configuration.NotLinkedModelElements.Where(c => !invalidExternalAttributeDefinitions.Contains(c));

				ExternalAttributesNotLinked = new ObservableCollection<IExternalAttributeDefinition>(availableExternalAttributes.ToList());
				ICollectionView externalLinkView = CollectionViewSource.GetDefaultView(ExternalAttributesNotLinked);
				// The unlinked external attributes are shown grouped by GroupLabel.
				externalLinkView.GroupDescriptions.Clear();
				externalLinkView.GroupDescriptions.Add(new PropertyGroupDescription("GroupLabel"));
				// The picker hides attributes that are already linked. Elements without a database
				// definition contribute null ids.
				GaltenixAttributesViewModel.HideIfExists(LinkedAttributes.Select(a => a.Element.GaltenixAttributeDefinition?.StringId));

				ICollectionView allLinkedView = CollectionViewSource.GetDefaultView(LinkedAttributes);
				allLinkedView.GroupDescriptions.Clear();
				allLinkedView.GroupDescriptions.Add(new PropertyGroupDescription("SyncDirectionLabel"));
				// DeferRefresh batches the sort changes into one refresh. Elements are ordered by
				// Direction, then by label, within SyncDirectionLabel groups.
				using (allLinkedView.DeferRefresh())
				{
					allLinkedView.SortDescriptions.Clear();
					allLinkedView.SortDescriptions.Add(new SortDescription("Direction", ListSortDirection.Ascending));
					allLinkedView.SortDescriptions.Add(new SortDescription("GaltenixAttributeLabel", ListSortDirection.Ascending));
				}

				// Whether delete is possible depends on the newly selected configuration.
				DeleteAttributeConfigurationCommand.RaiseCanExecuteChanged();

				OnPropertyChanged("CanRenameAttributeConfiguration");
				OnPropertyChanged("SelectedAttributeConfiguration");
				OnPropertyChanged("LinkedAttributes");
				OnPropertyChanged("ExternalAttributesNotLinked");

				// The fields are written directly, so loading a configuration does not trigger the
				// saving logic of the IsDefault and IsAvailableToUsers setters.
				isDefault = SelectedAttributeConfiguration.Configuration.IsDefault;
				isAvailableToUsers = SelectedAttributeConfiguration.Configuration.AvailableToUsers;

				OnPropertyChanged("IsAvailableToUsersEnabled");
				OnPropertyChanged("IsDefaultEnabled");
				OnPropertyChanged("IsAvailableToUsers");
				OnPropertyChanged("IsDefault");
				

				// Validation errors are shown on selection, except for a configuration just
				// created in CreateNewAttributeConfiguration.
				if (!configuration.Configuration.IsValid && !newConfig)
				{
					MessageBox.Show(configuration.ValidateErrorMsgs, "Error");
				}
			}
		}

		/// <summary>
		/// The setter raises no property change. It only refreshes the commands that depend on the
		/// database attribute selection.
		/// </summary>
		public AvailableGaltenixAttributeViewModel SelectedGaltenixAttributesNotLinked
		{
			get { return selectedGaltenixAttributesNotLinked; }
			set
			{
				selectedGaltenixAttributesNotLinked = value;
				LinkAttributeToRevitCommand.RaiseCanExecuteChanged();
				LinkAttributeToGaltenixCommand.RaiseCanExecuteChanged();
				LinkKeyAttributeCommand.RaiseCanExecuteChanged();
				CreateExternalAttributeCommand.RaiseCanExecuteChanged();
			}
		}

		/// <summary>
		/// Only the unlink command depends on this selection. UnlinkAttribute itself acts on every
		/// element flagged IsSelected.
		/// </summary>
		public AttributeConfigurationElementViewModel SelectedLinkedAttribute
		{
			get { return selectedLinkedAttribute; }
			set
			{
				selectedLinkedAttribute = value;
				UnlinkAttributeCommand.RaiseCanExecuteChanged();
			}
		}

		/// <summary>
		/// The create-external command is not refreshed here, because it does not depend on the
		/// external selection.
		/// </summary>
		public IExternalAttributeDefinition SelectedExternalAttributeNotLinked
		{
			get { return selectedExternalAttributeNotLinked; }
			set
			{
				selectedExternalAttributeNotLinked = value;
				LinkAttributeToRevitCommand.RaiseCanExecuteChanged();
				LinkAttributeToGaltenixCommand.RaiseCanExecuteChanged();
				LinkKeyAttributeCommand.RaiseCanExecuteChanged();
			}
		}

		public Visibility NewButtonVisibility { get; }

		public Visibility CreateExternalAttributeButtonVisibility { get; }

		public string CreateExternalAttributeDescription { get; }

		public string ExternalParameterName { get; }

		public string Title { get; }

		public DelegateCommand UnlinkAttributeCommand { get; set; }

		public bool UserCanCreateNewConfiguration { get; }

		/// <summary>
		/// Renaming is allowed for any selected configuration that is not read-only.
		/// </summary>
		public bool CanRenameAttributeConfiguration
		{
			get
			{
				if (SelectedAttributeConfiguration == null || SelectedAttributeConfiguration.Configuration.IsReadOnly) return false;
				return true;
			}
		}

		/// <summary>
		/// At least one configuration must remain, and read-only configurations cannot be deleted.
		/// </summary>
		public bool CanDeleteAttributeConfigurationExecute(object param)
		{
			if (SelectedAttributeConfiguration == null || SelectedAttributeConfiguration.IsReadOnly || AttributeConfigurations.Count == 1) return false;
			return true;
		}

		/// <summary>
		/// Linking in the Galtenix direction needs both selections and a writable database
		/// attribute.
		/// </summary>
		public bool CanLinkAttributeToGaltenixExecute(object param)
		{
			if (SelectedAttributeConfiguration == null || SelectedAttributeConfiguration.IsReadOnly) return false;
			if (SelectedGaltenixAttributesNotLinked != null && SelectedExternalAttributeNotLinked != null && !SelectedGaltenixAttributesNotLinked.IsReadOnly)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Linking in the Parameter direction needs both selections and a writable external
		/// attribute.
		/// </summary>
		public bool CanLinkAttributeToRevitExecute(object param)
		{
			if (SelectedAttributeConfiguration == null || SelectedAttributeConfiguration.IsReadOnly) return false;
			if (SelectedGaltenixAttributesNotLinked != null && SelectedExternalAttributeNotLinked != null && !SelectedExternalAttributeNotLinked.IsReadOnly)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// A configuration holds at most one PrimaryKey link, and none when it has an applicable-to
		/// limitation. At least one of the two selected attributes must be writable.
		/// </summary>
		public bool CanLinkKeyAttributeExecute(object param)
		{
			if (SelectedAttributeConfiguration == null || SelectedAttributeConfiguration.IsReadOnly || SelectedAttributeConfiguration.Configuration.HasApplicableToLimitation) return false;

			var existsKey = LinkedAttributes.Any(x => x.Direction == AttributeConfigurationElementDirection.PrimaryKey);

			if (existsKey) return false;

			if (SelectedGaltenixAttributesNotLinked != null && SelectedExternalAttributeNotLinked != null)
			{
				if (!SelectedExternalAttributeNotLinked.IsReadOnly || !SelectedGaltenixAttributesNotLinked.IsReadOnly)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// The selected linked element must itself be writable.
		/// </summary>
		public bool CanUnlinkAttributeExecute(object param)
		{
			if (SelectedAttributeConfiguration == null || SelectedAttributeConfiguration.IsReadOnly) return false;
			if (SelectedLinkedAttribute != null && !SelectedLinkedAttribute.Element.IsReadOnly)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Uniqueness is checked against every configuration the builder returns, not only those
		/// listed here. A duplicate name shows a message and changes nothing. The new configuration
		/// takes the selected one's ApplicableTo.
		/// </summary>
		public void CreateNewAttributeConfiguration(string name, bool copyFromSelected)
		{
			if (!UserCanCreateNewConfiguration)
			{
				throw new ApplicationException("User does not have access rights to create new configuration");
			}

			if (configurationBuilder.AllConfigurations(externalAttributeManager).Any(config => config.Name == name))
			{
				MessageBox.Show("The name '" + name + "' is already in use. Please select another one.", "Name already in use");
				return;
			}

			var newConfig = configurationBuilder.NewAttributeConfiguration();
			newConfig.GaltenixConfigAttributeManager = galtenixAttributeManager;
			newConfig.ApplicableTo = SelectedAttributeConfiguration.Configuration.ApplicableTo;
			newConfig.Name = name;
			AttributeConfigurationViewModel configViewModel = new AttributeConfigurationViewModel(configurationPersister, newConfig);
			// The configuration is saved before any elements are copied into it, and it is added
			// to the list before it is selected.
			SaveConfiguration(configViewModel);
			
			AttributeConfigurations.Add(configViewModel);

			if (copyFromSelected)
			{
				// This copies the elements behind the currently shown links, passing the element
				// persister along.
				newConfig.CopyElementsFrom(LinkedAttributes.Select(x => x.Element).ToList(), elementPersister);
			}

			// The flag is raised only around the selection, so the new configuration skips the
			// validation error box.
			this.newConfig = true;
			SelectedAttributeConfiguration = configViewModel;
			this.newConfig = false;
		}

		/// <summary>
		/// The caches are cleared before the rebuild, so the selected configuration is rebuilt
		/// after the cached configuration data has been dropped.
		/// </summary>
		protected override void HandleWindowClosing()
		{
			itemCache.Value.ClearCache<AttributeConfiguration>();
			itemCache.Value.ClearCache<AttributeConfigurationElement>();
			SelectedAttributeConfiguration.Configuration.ReBuild(externalAttributeManager);
			base.HandleWindowClosing();
		}



		/// <summary>
		/// Creates one external attribute and element per attribute selected in the picker. A null
		/// result stops the loop, and earlier creations stay in place.
		/// </summary>
		private void CreateExternalAttribute(object param)
		{
			foreach (var attributeDescriptor in GaltenixAttributesViewModel.GetSelectedAttributes())
			{
				var newElement = externalAttributeCreator.CreateExternalAttribute(attributeDescriptor, configuration.Configuration.Id);

				if (newElement == null) return;

				// The element joins Elements before the save. The picker and LinkedAttributes
				// update only when Save returns true.
				configuration.Configuration.Elements.Add(newElement);

				if (elementPersister.Save(newElement))
				{
					GaltenixAttributesViewModel.TreeViewModel.HideTreeViewitemFor(attributeDescriptor.StringId);
					SelectedGaltenixAttributesNotLinked = null;
					LinkedAttributes.Add(new AttributeConfigurationElementViewModel(newElement));
				}
			}
		}

		/// <summary>
		/// Needs a creator, a writable configuration, at least one attribute selected in the picker
		/// and a current database attribute selection.
		/// </summary>
		private bool CanCreateExternalAttribute(object param)
		{
			if (externalAttributeCreator == null || SelectedAttributeConfiguration == null || SelectedAttributeConfiguration.Configuration.IsReadOnly || GaltenixAttributesViewModel.GetSelectedAttributes().IsNullOrEmpty())
			{
				return false;
			}

			return SelectedGaltenixAttributesNotLinked != null;
		}

		private bool IsAttributeInUse(IAttribute attribute)
		{
			// Null before the first configuration is selected, when the picker may already be
			// asking.
			if (LinkedAttributes == null) return false;
			return LinkedAttributes.Any(linkedAttribute => linkedAttribute.Element.GaltenixAttributeDefinition?.StringId == attribute.StringId);
		}

		/// <summary>
		/// Runs only after the user confirms and the persister reports a successful delete.
		/// </summary>
		private void DeleteAttributeConfiguration(object param)
		{
			var conf = SelectedAttributeConfiguration;

			if (!messageBoxService.Value.Confirm($"{Language.Language.GetLang("LANG_CONFIRM_DELETE")} {conf.Name}", Language.Language.GetLang("LANG_DELETE"))) return;

			if (!configurationPersister.Delete(conf.Configuration)) return;

			itemCache.Value.ClearCache<AttributeConfiguration>();

			// The next configuration is selected before the old one is removed from the list.
			// CanDeleteAttributeConfigurationExecute guarantees that another one exists.
			IEnumerable<AttributeConfigurationViewModel> configurationsRest = AttributeConfigurations.Where(a => a != null && a != conf);
			SelectedAttributeConfiguration = configurationsRest.FirstOrDefault();
			AttributeConfigurations.Remove(conf);
		}

		/// <summary>
		/// Both selections must be set, which the CanExecute checks ensure. After a successful
		/// save, the external attribute leaves the unlinked list, the picker hides the database
		/// attribute and that selection is cleared. Clearing the selection refreshes the link
		/// commands.
		/// </summary>
		private void DoLinkAttribute(AttributeConfigurationElementDirection direction)
		{
			var newElement = configuration.Configuration.CreateNewElement(SelectedGaltenixAttributesNotLinked.AttributeDefinition);
			newElement.ExternalAttributeDefinition = SelectedExternalAttributeNotLinked;
			newElement.Direction = direction;

			if (elementPersister.Save(newElement))
			{
				ExternalAttributesNotLinked.Remove(SelectedExternalAttributeNotLinked);

				GaltenixAttributesViewModel.TreeViewModel.HideTreeViewitemFor(SelectedGaltenixAttributesNotLinked.StringId);
				SelectedGaltenixAttributesNotLinked = null;
				LinkedAttributes.Add(new AttributeConfigurationElementViewModel(newElement));
			}
		}

		private void LinkAttributeToGaltenix(object param)
		{
			DoLinkAttribute(AttributeConfigurationElementDirection.Galtenix);
		}

		private void LinkAttributeToRevit(object param)
		{
			DoLinkAttribute(AttributeConfigurationElementDirection.Parameter);
		}

		private void LinkKeyAttribute(object param)
		{
			// A read-only external attribute as key needs confirmation. Answering No cancels the
			// link.
			if (SelectedExternalAttributeNotLinked.IsReadOnly && MessageBox.Show(Language.Language.GetLang("LANG_WARNING_SELECTING_READ_ONLY_MODEL_ATTRIBUTE_AS_KEY_IN_CONFIGURATION"), Language.Language.GetLang("LANG_WARNING"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
			{
				return;
			}

			DoLinkAttribute(AttributeConfigurationElementDirection.PrimaryKey);
		}

		private void UnlinkAttribute(object param)
		{
			// The ToList snapshot is needed because LinkedAttributes is modified inside the loop.
			foreach (var attribute in LinkedAttributes.Where(att => att.IsSelected).ToList())
			{
				var galtenixAttrib = attribute.Element.GaltenixAttributeDefinition;
				var revitAtrib = attribute.Element.ExternalAttributeDefinition;

				// The element is removed from Elements only when the persister delete succeeds.
				// Both steps must succeed before the view is updated.
				if (elementPersister.Delete(attribute.Element) && configuration.Configuration.Elements.Remove(attribute.Element))
				{
					LinkedAttributes.Remove(attribute);

					if (galtenixAttrib != null)
					{
						// The database attribute becomes visible in the picker again.
						GaltenixAttributesViewModel.TreeViewModel.ShowTreeViewItemFor(galtenixAttrib.StringId, true);
					}

					// An element without an external definition has nothing to return to the
					// unlinked list.
					if (!IsNewlyCreatedFromGaltenix(revitAtrib))
					{
						ExternalAttributesNotLinked.Add(revitAtrib);
					}
				}
			}

			// Unlinking can remove the key or free attributes, so all dependent commands are
			// refreshed.
			LinkKeyAttributeCommand.RaiseCanExecuteChanged();
			LinkAttributeToGaltenixCommand.RaiseCanExecuteChanged();
			LinkAttributeToRevitCommand.RaiseCanExecuteChanged();
			UnlinkAttributeCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Marks the descriptor as linked when it has an attribute and the manager returns an
		/// import attribute with a value.
		/// </summary>
		private AvailableGaltenixAttributeViewModel ToAvailableGaltenixAttribute(IAttributeDescriptor forDefinition)
		{
			var attrDef = forDefinition.Attribute;
			bool linked = false;

			if (attrDef != null)
			{
				var importer = galtenixAttributeManager.GetImportAttribute(attrDef);
				linked = importer.HasValue;
			}

			return new AvailableGaltenixAttributeViewModel(forDefinition, linked);
		}

		/// <summary>
		/// A null external definition is treated as one created from the database side.
		/// </summary>
		private bool IsNewlyCreatedFromGaltenix(IExternalAttributeDefinition revitAttrib)
		{
			return revitAttrib == null;
		}

		private void OnTreeStructureSelectionChanged(ILabeledItem newSelection)
		{
			// Selecting a group or clearing the selection resets the database attribute selection,
			// while the model attribute selection is left unchanged.
			if (newSelection == null || newSelection is IAttributeGroup)
			{
				SelectedGaltenixAttributesNotLinked = null;
			}
			else
			{
				// Any selection other than null or a group is treated as an IDescriptorAttribute.
				var attribute = (newSelection as IDescriptorAttribute).AttributeDescriptor;
				SelectedGaltenixAttributesNotLinked = ToAvailableGaltenixAttribute(attribute);
			}

			CreateExternalAttributeCommand.RaiseCanExecuteChanged();
			LinkAttributeToGaltenixCommand.RaiseCanExecuteChanged();
			LinkKeyAttributeCommand.RaiseCanExecuteChanged();
		}
	}
}
