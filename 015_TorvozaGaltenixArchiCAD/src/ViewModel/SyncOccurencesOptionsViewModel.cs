/*
 * Backs the occurrence sync options in ArchiCAD. Three commands each open the attribute
 * configuration editor for one pairing: room to zone, item to object, or occurrence to object.
 * After the dialog returns, each command stores the editor's selected configuration back into the
 * matching Selected...Config property. Three Initialize methods pick the last used or default
 * configuration for the same pairings and throw GaltenixException when that choice is invalid.
 * Commands are created on first access and cached, and the editor factory is wrapped in Lazy, so
 * it is resolved only when a command first runs.
 */
using System;
using System.Linq;
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.Registry;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using Languages;
using Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.View;
using IAttributeConfigurationEditViewModelFactory = Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
	using Language = Languages.Language;
	public class SyncOccurencesOptionsViewModel : OptionsViewModelBase
	{
		/// <summary>
		/// These external attribute managers list configurations for their pairing and serve as the
		/// ArchiCAD side in the editor.
		/// </summary>
		private readonly AcExternalRoomAttributeManager roomAttributeManager;
		private readonly AcExternalArticleAttributeManager articleAttributeManager;
		private readonly AcExternalInstanceAttributeManager instanceAttributeManager;
		private readonly Lazy<IAttributeConfigurationEditViewModelFactory> configurationEditorViewModelFactory;
		/// <summary>
		/// Cached commands, created the first time each command property is read.
		/// </summary>
		private DelegateCommand selectUniqueRoomAttributeConfigurationCommand;
		private DelegateCommand selectArticleAttributeConfigurationCommand;
		private DelegateCommand selectInstanceAttributeConfigurationCommand;
		private DelegateCommand openCategoryDialogCommand;

		public SyncOccurencesOptionsViewModel(
			AcExternalRoomAttributeManager roomAttributeManager,
			AcExternalArticleAttributeManager articleAttributeManager,
			AcExternalInstanceAttributeManager instanceAttributeManager,
			Action<object> onToogleOptions, 
			Lazy<IAttributeConfigurationEditViewModelFactory> configurationEditorViewModelFactory,
			ViewModelBase ownerViewModel)
			: base(onToogleOptions, ownerViewModel)
		{
			this.roomAttributeManager = roomAttributeManager;
			this.articleAttributeManager = articleAttributeManager;
			this.instanceAttributeManager = instanceAttributeManager;
			this.configurationEditorViewModelFactory = configurationEditorViewModelFactory;
		}

		/// <summary>
		/// The category dialog and the "not linked" option are masked out.
		/// OpenCategoryDialogCommand below does nothing to match this.
		/// </summary>
		public override OptionMask AvailableOptions => OptionMask.All & ~OptionMask.Categories & ~OptionMask.SyncNotLinked;

		/// <summary>
		/// Lists the valid room configurations, keeping only those of type AttributeConfiguration.
		/// The editor for them opens with the builder's own galteNix attribute manager and without
		/// a New button.
		/// </summary>
		public override DelegateCommand SelectUniqueRoomAttributeConfigurationCommand => this.selectUniqueRoomAttributeConfigurationCommand ?? (this.selectUniqueRoomAttributeConfigurationCommand =
			new DelegateCommand(
				o =>
				{
					var configBuilder = RoomAttributeConfigurationBuilder.GetBuilderWrite(ProjectBase.CurrentInstance);
					var selectablePseudoConfigurations = configBuilder.AllValidConfigurations(this.roomAttributeManager).OfType<AttributeConfiguration>();
					// True when at least one zone is selected. If none is selected, the editor
					// receives a warning that zone properties are not shown.
					var zones = Frontend.Infrastructure.DI.Container.Instance.Get<ICanGetSelectedZones>().GetSelectedZones().Any();
					var galtenixConfigManager = configBuilder.GaltenixAttributeManager;
					var configEditorViewModel = this.configurationEditorViewModelFactory.Value.Create(
						selectablePseudoConfigurations,
						string.Empty,
						configBuilder,
						this.roomAttributeManager,
						galtenixConfigManager,
						"Room <-> Zone configuration",
						newButtonVisible: false,
						externalSystemName: Language.GetLang("LANG_ARCHICAD_PARAMETER"),
						externalAttributeCreator: null,
						invalidSyncAttributeDefinitions: null,
						invalidExternalAttributeDefinitions: null,
						warningMessage: !zones ? Language.GetLang("LANG_WARNING_ZONE_PROPERTIES_NOT_SHOWN") : null);

					// The selection is read only after ShowDialog returns. A selected
					// configuration that does not implement IAttributeConfigurationExtended makes
					// the cast throw InvalidCastException.
					DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this.OwnerViewModel, configEditorViewModel);

					this.SelectedRoomConfig = (IAttributeConfigurationExtended)configEditorViewModel.SelectedAttributeConfiguration.Configuration;
				}));

		/// <summary>
		/// Unlike the room and occurrence commands, this one builds a fresh article definition
		/// manager on each run. It then uses that manager both for the builder and as the galteNix
		/// side of the editor.
		/// </summary>
		public override DelegateCommand SelectArticleAttributeConfigurationCommand => this.selectArticleAttributeConfigurationCommand ?? (this.selectArticleAttributeConfigurationCommand =
			new DelegateCommand(
				o =>
				{
					var configurationAttributeManager = new ArticleConfigurationAttributeDefinitionManager(new ArticleConfigurationAttributeTranslator());
					var configBuilder = ObjectAttributeConfigurationBuilder.GetBuilderWrite(ProjectBase.CurrentInstance, configurationAttributeManager);
					var selectablePseudoConfigurations = configBuilder.AllValidConfigurations(this.articleAttributeManager).OfType<AttributeConfiguration>();
					// Asks ArchiCAD for the selected objects, keyed by the current article
					// configuration's external key id; the empty string is used when no
					// configuration or key is set. If no object comes back, the editor shows the
					// object-properties warning.
					var accObject = Container.Instance.Get<ICanGetObjects>().GetObjects(
						GetObjectsOption.Selected, 
						SelectedArticleConfig?.ExternalAttributeKeyDefinition?.StringId ?? string.Empty).Any();
					var configEditorViewModel = this.configurationEditorViewModelFactory.Value.Create(
						selectablePseudoConfigurations,
						string.Empty,
						configBuilder,
						this.articleAttributeManager,
						configurationAttributeManager,
						"Item <-> Object configuration",
						newButtonVisible: false,
						externalSystemName: Language.GetLang("LANG_ARCHICAD_PARAMETER"),
						externalAttributeCreator: null,
						invalidSyncAttributeDefinitions: null,
						invalidExternalAttributeDefinitions: null,
						warningMessage: !accObject ? Language.GetLang("LANG_WARNING_OBJECT_PROPERTIES_NOT_SHOWN") : null);

					DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this.OwnerViewModel, configEditorViewModel);

					this.SelectedArticleConfig = (IAttributeConfigurationExtended)configEditorViewModel.SelectedAttributeConfiguration.Configuration;
				}));

		/// <summary>
		/// Follows the room command, but for occurrence configurations and the instance attribute
		/// manager.
		/// </summary>
		public override DelegateCommand SelectInstanceAttributeConfigurationCommand => this.selectInstanceAttributeConfigurationCommand ?? (this.selectInstanceAttributeConfigurationCommand =
			new DelegateCommand(
				o =>
				{
					var configAttributeBuilderWrite = OccurrenceConfigurationBuilder.GetBuilderWrite(ProjectBase.CurrentInstance);
					var selectablePseudoConfigurations =
						configAttributeBuilderWrite.AllValidConfigurations(this.instanceAttributeManager).OfType<AttributeConfiguration>();
					// Uses the current occurrence configuration's key id, or the empty string, to
					// decide whether the object-properties warning is shown.
					var accObject = Container.Instance.Get<ICanGetObjects>().GetObjects(
						GetObjectsOption.Selected, 
						SelectedInstanceConfig?.ExternalAttributeKeyDefinition?.StringId ?? string.Empty).Any();
					var galtenixConfigurationAttributeManager = configAttributeBuilderWrite.GaltenixAttributeManager;
					var configEditorViewModel = this.configurationEditorViewModelFactory.Value.Create(
						selectablePseudoConfigurations,
						string.Empty,
						configAttributeBuilderWrite,
						this.instanceAttributeManager,
						galtenixConfigurationAttributeManager,
						"Item Occurrence <-> Object configuration",
						newButtonVisible: false,
						externalSystemName: Language.GetLang("LANG_ARCHICAD_PARAMETER"),
						externalAttributeCreator: null,
						invalidSyncAttributeDefinitions: null,
						invalidExternalAttributeDefinitions: null,
						warningMessage: !accObject ? Language.GetLang("LANG_WARNING_OBJECT_PROPERTIES_NOT_SHOWN") : null);
					
					DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(OwnerViewModel, configEditorViewModel);
					// Writes the chosen configuration back the same way as the other two commands,
					// after the dialog closes.
					this.SelectedInstanceConfig = (IAttributeConfigurationExtended)configEditorViewModel.SelectedAttributeConfiguration.Configuration;
				}));

		public override DelegateCommand OpenCategoryDialogCommand => this.openCategoryDialogCommand ?? (this.openCategoryDialogCommand = new DelegateCommand(o =>
																																	 {
																																	 }));

		/// <summary>
		/// Every key uses the "archicad-addon-" prefix. Two keys also get the "-occurrences"
		/// suffix, so they are stored under names that differ from the same keys without it.
		/// </summary>
		protected override Registry.IKey RegistryKeyHideSubFFE => Registry.Key.EquipmentOptionsHideSubArticles.WithPrefix("archicad-addon-");
		protected override Registry.IKey RegistryKeyHideNotToBeModeled => Registry.Key.EquipmentOptionsHideNotToBeModeled.WithPrefix("archicad-addon-");
		protected override Registry.IKey RegistryKeyArticleResponsibility => Registry.Key.ArticleResponsibility.WithPrefix("archicad-addon-");
		protected override Registry.IKey RegKeySynchronizeNotLinked => Registry.Key.SynchronizeNotLinkedItems.WithPrefix("archicad-addon-").WithSuffix("-occurrences");
		protected override Registry.IKey RegKeyRandomMatching => Registry.Key.MatchOccurrencesRandomly.WithPrefix("archicad-addon-");
		protected override Registry.IKey RegKeyLinkMatched => Registry.Key.LinkMatchedItems.WithPrefix("archicad-addon-").WithSuffix("-occurrences");

		/// <summary>
		/// Reads all room configurations and drops those with an applicable-to limitation. First
		/// then throws InvalidOperationException if the last-used-or-default sequence comes back
		/// empty.
		/// </summary>
		protected override IAttributeConfigurationExtended InitializeRoomConfig()
		{
			var configAttributeBuilderRead = RoomAttributeConfigurationBuilder.GetBuilderRead(ProjectBase.CurrentInstance);
			var selectableBaseConfigurations = configAttributeBuilderRead.AllConfigurations(this.roomAttributeManager)
				.Where(conf => !conf.HasApplicableToLimitation)
				.ToList();

			var lastUsed = configAttributeBuilderRead.GetLastUsedOrDefaultBaseConfigurations(selectableBaseConfigurations).First();
			// An invalid choice stops initialisation. For a selected configuration named A, the
			// message names A and the "Room <-> Zone Configuration" list, followed by A's
			// validation messages.
			if (!lastUsed.IsValid)
			{
				throw new GaltenixException(string.Format("Please choose a valid configuration from \"{0}\".\n" +
						"The configuration \"{1}\" that is currently selected is not valid. See a description below:\n\n{2}",
						"Room <-> Zone Configuration", 
						lastUsed.Name,
						lastUsed.ValidateErrorMsgs));
			}

			return lastUsed;
		}

		protected override IAttributeConfigurationExtended InitializeArticleConfig()
		{
			// Builds its own article definition manager, as the article command does, instead of
			// reusing one across calls.
			var configurationAttributeManager = new ArticleConfigurationAttributeDefinitionManager(new ArticleConfigurationAttributeTranslator());

			var configAttributeBuilderRead = ObjectAttributeConfigurationBuilder.GetBuilderRead(ProjectBase.CurrentInstance, configurationAttributeManager);
			var selectableBaseConfigurations = configAttributeBuilderRead.AllConfigurations(this.articleAttributeManager)
				.Where(conf => !conf.HasApplicableToLimitation).ToList();

			// Takes the first last-used-or-default configuration among those without an
			// applicable-to limitation. It is then checked for validity in the same way as the
			// room configuration.
			var lastUsed = configAttributeBuilderRead.GetLastUsedOrDefaultBaseConfigurations(selectableBaseConfigurations).First();
			if (!lastUsed.IsValid)
			{
				throw new GaltenixException(string.Format("Please choose a valid configuration from \"{0}\".\n" +
						"The configuration \"{1}\" that is currently selected is not valid. See a description below:\n\n{2}",
						"Item <-> Object Configuration",
						lastUsed.Name,
						lastUsed.ValidateErrorMsgs));
			}

			return lastUsed;
		}

		/// <summary>
		/// This follows the room case for occurrence configurations. An invalid last-used choice
		/// throws GaltenixException.
		/// </summary>
		protected override IAttributeConfigurationExtended InitializeInstanceConfig()
		{
			// The occurrence builder takes no definition manager here, unlike the object builder
			// used for articles.
			var configAttributeBuilderRead = OccurrenceConfigurationBuilder.GetBuilderRead(ProjectBase.CurrentInstance);
			var selectableBaseConfigurations = configAttributeBuilderRead.AllConfigurations(this.instanceAttributeManager)
				.Where(conf => !conf.HasApplicableToLimitation).ToList();

			var lastUsed = configAttributeBuilderRead.GetLastUsedOrDefaultBaseConfigurations(selectableBaseConfigurations).First();
			if (!lastUsed.IsValid)
			{
				throw new GaltenixException(string.Format("Please choose a valid configuration from \"{0}\".\n" +
						"The configuration \"{1}\" that is currently selected is not valid. See a description below:\n\n{2}",
						"Item Occurrence <-> Object Configuration",
						lastUsed.Name,
						lastUsed.ValidateErrorMsgs));
			}

			return lastUsed;
		}
	}
}
