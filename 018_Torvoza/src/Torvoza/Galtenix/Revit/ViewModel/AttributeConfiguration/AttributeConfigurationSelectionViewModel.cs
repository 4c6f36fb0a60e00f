/*
 * A view model for a Revit dialog that lists attribute configurations by kind: rooms, standard
 * rooms, spaces, standard spaces, areas, articles, occurrences, and mechanical, electrical and
 * piping systems. The constructor builds one AttributeConfigurationsData per kind. Which kinds are
 * built depends on the ShowConfigOptions flags, the Revit product type and the user's rights, and
 * every kind not built stays null, which hides its group box. The edit commands open a modal
 * AttributeConfigurationEditWindow, then refresh the data, restore the category-group selections
 * by label and raise property changes. Article and occurrence data also hold category groups that
 * administrators can add, re-categorize or delete. OK records the selected configurations in
 * Plugin when CanSaveSettings is set, then closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.ApplicationServices;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Infrastructure.Syntax;
using Integration.Concepts;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Area;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Space;
using Torvoza.Galtenix.Revit.Systems.Domain;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration.CategorySelection;
using static Frontend.WPF.Dialogs.DialogServiceBase;
using IRevitCommandData = Torvoza.Galtenix.Revit.Classes.IRevitCommandData;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration {
    /// <summary>
    /// Builds up the user selections that are displayed in the list of configuration that are available for editing.
    /// </summary>
    public class AttributeConfigurationSelectionViewModel : ViewModelBase {
        
        /// <summary>
        /// Revit command data, handed to the external attribute managers in the constructor and to
        /// CategoriesProviderFactory when categories are picked.
        /// </summary>
        private readonly IRevitCommandData data;
        /// <summary>
        /// Passed into every AttributeConfigurationsData, and used by AddSubAttributeConfig to wrap
        /// a newly created configuration into a category group.
        /// </summary>
        private readonly IAttributeConfigurationGrouper grouper;
        /// <summary>
        /// Passed into every AttributeConfigurationsData, and used by DeleteAttributeConfig to
        /// remove the stored selection entries of a deleted group.
        /// </summary>
        private readonly ICategorySelectionRegistryPersister registryPersister;
        /// <summary>
        /// Creates and saves the configuration for a new category group in AddSubAttributeConfig.
        /// </summary>
        private readonly IAttributeConfigurationFactory attributeConfigurationFactory;
        /// <summary>
        /// Its IsAdmin flag decides whether the group add, edit and delete commands can run, and it
        /// is passed to every edit view model. The rights checks in the constructor read
        /// ProjectBase.CurrentInstance.CurrentUser instead.
        /// </summary>
        private readonly IUser currentUser;
        
        /// <summary>
        /// The commands are created before any data. Each kind's data is assigned only when its
        /// flag, the product check and any rights check all pass, and otherwise it remains null.
        /// </summary>
        public AttributeConfigurationSelectionViewModel(IRevitCommandData data, ShowConfigOptions options, IAttributeConfigurationGrouper grouper, ICategorySelectionRegistryPersister registryPersister, IAttributeConfigurationFactory attributeConfigurationFactory, IUser currentUser) {
            this.data = data;
            this.grouper = grouper;
            this.registryPersister = registryPersister;
            this.attributeConfigurationFactory = attributeConfigurationFactory;
            this.currentUser = currentUser;
            
            // OK goes through SaveAndClose, so nothing is saved unless CanSaveSettings is true at
            // the moment the command runs.
            OkCommand = new DelegateCommand(SaveAndClose);
            // Each lambda reads its property when the command runs rather than when it is created,
            // so it sees data that the constructor assigns further down.
            EditRoomAttributeConfigsCommand = new DelegateCommand(o => EditConfiguration(this.RoomAttributeConfigs));
            EditStandardRoomAttributeConfigsCommand = new DelegateCommand(o => EditConfiguration(this.StandardRoomAttributeConfigs));
            EditSpaceAttributeConfigsCommand = new DelegateCommand(o => EditConfiguration(this.SpaceAttributeConfigs));
            EditStandardSpaceAttributeConfigsCommand = new DelegateCommand(o => EditConfiguration(this.StandardSpaceAttributeConfigs));
            EditArticleAttributeConfigsCommand = new DelegateCommand(o => EditConfiguration(this.ArticleAttributeConfigs));
            EditAreaAttributeConfigsCommand = new DelegateCommand(o => EditConfiguration(this.AreaAttributeConfigs));
            EditOccurrenceAttributeConfigsCommand = new DelegateCommand(o => EditConfiguration(this.OccurrenceAttributeConfigs));
            EditMechanicalSystemAttributeConfigsCommand = new DelegateCommand(o => EditConfiguration(this.MechanicalSystemAttributeConfigs));
            EditElectricalSystemAttributeConfigsCommand = new DelegateCommand(o => EditConfiguration(this.ElectricalSystemAttributeConfigs));
            EditPipingSystemAttributeConfigsCommand = new DelegateCommand(o => EditConfiguration(this.PipingSystemAttributeConfigs));

            // The command parameter is the clicked category group. EditSubConfiguration returns
            // without doing anything when the parameter is not an
            // AttributeConfigurationCategoryGroup.
            EditSubArticleAttributeConfigsCommand = new DelegateCommand(o => EditSubConfiguration(o, this.ArticleAttributeConfigs));
            EditSubOccurrenceAttributeConfigsCommand = new DelegateCommand(o => EditSubConfiguration(o, this.OccurrenceAttributeConfigs));

            // The can-execute lambda checks currentUser.IsAdmin on every query, so adding a group
            // is only offered to administrators.
            AddArticleAttributeConfigurationGroupCommand = new DelegateCommand(o => AddSubAttributeConfig(ArticleAttributeConfigs), o => this.currentUser.IsAdmin);
            // The parameter is cast directly, so anything other than an
            // AttributeConfigurationCategoryGroup throws InvalidCastException before
            // EditSubAttributeConfig runs.
            EditArticleAttributeConfigurationGroupCommand = new DelegateCommand(o => EditSubAttributeConfig(ArticleAttributeConfigs, (AttributeConfigurationCategoryGroup)o), this.CanEditAttributeConfigurationGroup);
            EditOccurrenceAttributeConfigurationGroupCommand = new DelegateCommand(o => EditSubAttributeConfig(OccurrenceAttributeConfigs, (AttributeConfigurationCategoryGroup)o), this.CanEditAttributeConfigurationGroup);
            AddOccurenceAttributeConfigurationGroupCommand = new DelegateCommand(o => AddSubAttributeConfig(OccurrenceAttributeConfigs), o => this.currentUser.IsAdmin);
            // The delete commands pass the raw parameter on, and DeleteAttributeConfig casts it to
            // a group.
            DeleteArticleAttributeConfigurationGroupCommand = new DelegateCommand(o => DeleteAttributeConfig(ArticleAttributeConfigs, o), o => this.currentUser.IsAdmin);
            DeleteOccurrenceAttributeConfigurationGroupCommand = new DelegateCommand(o => DeleteAttributeConfig(OccurrenceAttributeConfigs, o), o => this.currentUser.IsAdmin);


            // One room external attribute manager is created when either room flag is set, and it
            // is shared by the room data and the standard-room data.
            if (options.HasFlag(ShowConfigOptions.ShowRoomAttributeConfigs) || options.HasFlag(ShowConfigOptions.ShowStandardRoomAttributeConfigs)) {
                var externalAttributeManager = RevitExternalRoomAttributeManager.Create(data);
                if (options.HasFlag(ShowConfigOptions.ShowRoomAttributeConfigs))
                    RoomAttributeConfigs = new AttributeConfigurationsData(new RoomAttributeConfigurationBuilder(), externalAttributeManager, ProjectBase.CurrentInstance.RoomBuilder, Language.Language.GetLang("LANG_ROOM_ATTRIBUTE_CONFIGURATION_EDITOR"), grouper, registryPersister);
                if (options.HasFlag(ShowConfigOptions.ShowStandardRoomAttributeConfigs))
                    StandardRoomAttributeConfigs = new AttributeConfigurationsData(new StandardRoomAttributeConfigurationBuilder(), externalAttributeManager, ProjectBase.CurrentInstance.StandardRoomBuilder, Language.Language.GetLang("LANG_ROOM_TEMPLATE_ATTRIBUTE_CONFIGURATION_EDITOR"), grouper, registryPersister);
            }

            // Area data pairs the area external manager with the project's RoomLevelBuilder as its
            // attribute manager.
            if (options.HasFlag(ShowConfigOptions.ShowAreaAttributeConfigs)) {
                var externalAreaAttributeManager = RevitExternalAreaAttributeManager.Create(data);
                AreaAttributeConfigs = new AttributeConfigurationsData(new AreaRoomLevelAttributeConfigurationBuilder(), externalAreaAttributeManager, ProjectBase.CurrentInstance.RoomLevelBuilder, Language.Language.GetLang("LANG_AREA_CONFIGURATION_EDITOR"), grouper, registryPersister);
            }
            // Space and system configurations are only built when the document's application
            // product is Revit, MEP or Structure. In other products these properties stay null and their
            // group boxes are hidden.
            if(data.Document.Application.Product == ProductType.Revit || data.Document.Application.Product == ProductType.MEP || data.Document.Application.Product == ProductType.Structure) {
                // As with rooms, a single space external manager serves both space kinds. The
                // space data reuses the project's room and standard-room builders.
                if (options.HasFlag(ShowConfigOptions.ShowSpaceAttributeConfigs) || options.HasFlag(ShowConfigOptions.ShowStandardSpaceAttributeConfigs)) {
                    var externalAttributeManager = RevitExternalSpaceAttributeManager.Create(data);
                    if (options.HasFlag(ShowConfigOptions.ShowSpaceAttributeConfigs))
                        SpaceAttributeConfigs = new AttributeConfigurationsData(new SpaceAttributeConfigurationBuilder(), externalAttributeManager, ProjectBase.CurrentInstance.RoomBuilder, Language.Language.GetLang("LANG_MEP_SPACE_ATTRIBUTE_CONFIGURATION_EDITOR"), grouper, registryPersister);
                    if (options.HasFlag(ShowConfigOptions.ShowStandardSpaceAttributeConfigs))
                        StandardSpaceAttributeConfigs = new AttributeConfigurationsData(new SpaceStandardRoomAttributeConfigurationBuilder(), externalAttributeManager, ProjectBase.CurrentInstance.StandardRoomBuilder, Language.Language.GetLang("LANG_MEP_SPACE_TEMPLATE_ATTRIBUTE_CONFIGURATION_EDITOR"), grouper, registryPersister);
                }
            }
            // Article data is built only when the flag is set and the user's EquipmentRights value
            // compares at or below UserRight.Administration. It uses the default categories from
            // GetDefaultCategories and its own ArticleConfigurationAttributeDefinitionManager.
            if (options.HasFlag(ShowConfigOptions.ShowArticleAttributeConfigs) && ProjectBase.CurrentInstance.CurrentUser.EquipmentRights <= UserRight.Administration) {
                IList<global::Autodesk.Revit.DB.Category> categories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);
                var externalArticleAttributeManager = new RevitExternalArticleAttributeManager(data, categories);
                ArticleAttributeConfigs = new AttributeConfigurationsData(new ArticleAttributeConfigurationBuilder(), externalArticleAttributeManager, new ArticleConfigurationAttributeDefinitionManager(), Language.Language.GetLang("LANG_ITEM_ATTRIBUTE_CONFIGURATION_EDITOR"), grouper, registryPersister);
                // Marks the last article category group and raises the add-button visibility
                // notifications. This needs SubAttributeConfigurations to be non-null.
                UpdateLastSubAttributeConfig(ArticleAttributeConfigs);
            }
            // Occurrence data takes the same default categories from the article manager, but
            // reads them through an instance attribute manager and the project's
            // RoomArticleOccurrenceBuilder.
            if (options.HasFlag(ShowConfigOptions.ShowOccurrenceAttributeConfigs) && ProjectBase.CurrentInstance.CurrentUser.EquipmentRights <= UserRight.Administration) {
                IList<global::Autodesk.Revit.DB.Category> categories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);
                var externalInstanceAttributeManager = new RevitExternalInstanceAttributeManager(data, categories);
                OccurrenceAttributeConfigs = new AttributeConfigurationsData(new OccurrenceAttributeConfigurationBuilder(), externalInstanceAttributeManager, ProjectBase.CurrentInstance.RoomArticleOccurrenceBuilder, Language.Language.GetLang("LANG_OCCURRENCE_DATA_ATTRIBUTE_CONFIGURATION_EDITOR"), grouper, registryPersister);
                UpdateLastSubAttributeConfig(OccurrenceAttributeConfigs);
            }
            // The system kinds pass the same product check as the space kinds, so in other
            // products they remain null as well.
            if(data.Document.Application.Product == ProductType.Revit || data.Document.Application.Product == ProductType.MEP || data.Document.Application.Product == ProductType.Structure) {
                // The masked value is nonzero when any of the three system flags is set. For
                // example, options holding only ShowPipingSystemConfigs give a nonzero result and
                // enter the block. One SystemConfigurationAttributeDefinitionManager serves as
                // both the builder argument and the attribute manager for all three system kinds.
                if (ProjectBase.CurrentInstance.CurrentUser.SystemRights <= UserRight.Administration && (options & (ShowConfigOptions.ShowMechanicalSystemConfigs | ShowConfigOptions.ShowElectricalSystemConfigs | ShowConfigOptions.ShowPipingSystemConfigs)) > 0) {
                    var systemConfigurationAttributeDefinitionManager = new SystemConfigurationAttributeDefinitionManager();
                    if (options.HasFlag(ShowConfigOptions.ShowMechanicalSystemConfigs)) {
                        MechanicalSystemAttributeConfigs = new AttributeConfigurationsData(new MechanicalSystemConfigurationBuilder(systemConfigurationAttributeDefinitionManager), new MechanicalSystemExternalAttributeManager(data), systemConfigurationAttributeDefinitionManager, Language.Language.GetLang("LANG_MECHANICAL_SYSTEMS_CONFIGURATION_EDITOR"), grouper, registryPersister);
                    }
                    if (options.HasFlag(ShowConfigOptions.ShowElectricalSystemConfigs)) {
                        ElectricalSystemAttributeConfigs = new AttributeConfigurationsData(new ElectricalSystemConfigurationBuilder(systemConfigurationAttributeDefinitionManager), new ElectricalSystemExternalAttributeManager(data), systemConfigurationAttributeDefinitionManager, Language.Language.GetLang("LANG_ELECTRICAL_SYSTEMS_CONFIGURATION_EDITOR"), grouper, registryPersister);
                    }
                    if (options.HasFlag(ShowConfigOptions.ShowPipingSystemConfigs)) {
                        PipingSystemAttributeConfigs = new AttributeConfigurationsData(new PipingSystemConfigurationBuilder(systemConfigurationAttributeDefinitionManager), new PipingSystemExternalAttributeManager(data), systemConfigurationAttributeDefinitionManager, Language.Language.GetLang("LANG_PIPING_SYSTEMS_CONFIGURATION_EDITOR"), grouper, registryPersister);
                    }
                }
            }
        }
        
        /// <summary>
        /// Each data property is null when its kind was not built. Only the constructor assigns
        /// these properties, and the Show...GroupBox properties derive from them.
        /// </summary>
        public AttributeConfigurationsData RoomAttributeConfigs { get; private set; }

        public AttributeConfigurationsData StandardRoomAttributeConfigs { get; private set; }

        public AttributeConfigurationsData SpaceAttributeConfigs { get; private set; }

        public AttributeConfigurationsData StandardSpaceAttributeConfigs { get; private set; }

        public AttributeConfigurationsData ArticleAttributeConfigs { get; private set; }

        public AttributeConfigurationsData AreaAttributeConfigs { get; private set; }

        public AttributeConfigurationsData OccurrenceAttributeConfigs { get; private set; }

        public AttributeConfigurationsData MechanicalSystemAttributeConfigs { get; private set; }

        public AttributeConfigurationsData ElectricalSystemAttributeConfigs { get; private set; }

        public AttributeConfigurationsData PipingSystemAttributeConfigs { get; private set; }

        /// <summary>
        /// True only when article data exists and has no category groups yet.
        /// UpdateLastSubAttributeConfig raises its change notification whenever the group list
        /// changes.
        /// </summary>
        public bool IsItemAddCategoryConfigButtonVisible {
            get {
                return ArticleAttributeConfigs != null && !ArticleAttributeConfigs.SubAttributeConfigurations.Any();
            }
        }

        /// <summary>
        /// The occurrence counterpart: true only when occurrence data exists and has no category
        /// groups.
        /// </summary>
        public bool IsOccurrenceAddCategoryConfigButtonVisible {
            get {
                return OccurrenceAttributeConfigs != null && !OccurrenceAttributeConfigs.SubAttributeConfigurations.Any();
            }
        }

        /// <summary>
        /// Set from outside the class. SaveAndClose reads it to decide whether the selections are
        /// saved before the dialog closes.
        /// </summary>
        public bool CanSaveSettings { get;
            set; }
        
        /// <summary>
        /// The inverse of CanSaveSettings, for bindings that need the negated value.
        /// </summary>
        public bool CanNotSaveSettings { 
            get {
                return !CanSaveSettings;
            }
        }
        
        public DelegateCommand OkCommand { get; set; }

        public DelegateCommand EditRoomAttributeConfigsCommand { get; set; }

        public DelegateCommand EditStandardRoomAttributeConfigsCommand { get; set; }

        public DelegateCommand EditSpaceAttributeConfigsCommand { get; set; }

        public DelegateCommand EditStandardSpaceAttributeConfigsCommand { get; set; }

        public DelegateCommand EditArticleAttributeConfigsCommand { get; set; }

        public DelegateCommand EditAreaAttributeConfigsCommand { get; set; }

        public DelegateCommand EditOccurrenceAttributeConfigsCommand { get; set; }

        public DelegateCommand EditMechanicalSystemAttributeConfigsCommand { get; set; }

        public DelegateCommand EditElectricalSystemAttributeConfigsCommand { get; set; }

        public DelegateCommand EditPipingSystemAttributeConfigsCommand { get; set; }
        public DelegateCommand EditSubArticleAttributeConfigsCommand { get; set; }

        public DelegateCommand EditSubOccurrenceAttributeConfigsCommand { get; set; }

        public DelegateCommand EditArticleAttributeConfigurationGroupCommand { get; set; }

        public DelegateCommand EditOccurrenceAttributeConfigurationGroupCommand { get; set; }

        public DelegateCommand AddArticleAttributeConfigurationGroupCommand { get; set; }

        public DelegateCommand AddOccurenceAttributeConfigurationGroupCommand { get; set; }

        public DelegateCommand DeleteArticleAttributeConfigurationGroupCommand { get; set; }

        public DelegateCommand DeleteOccurrenceAttributeConfigurationGroupCommand { get; set; }

        /// <summary>
        /// The title is looked up through Language on every read.
        /// </summary>
        public string WindowTitle => Language.Language.GetLang("LANG_ATTRIBUTE_CONFIGURATION_SETTINGS");

        /// <summary>
        /// The room box is shown when either the room data or the standard-room data was built. The
        /// space and system boxes below follow the same rule for their kinds.
        /// </summary>
        public bool ShowRoomsConfigsGroupBox => RoomAttributeConfigs != null || StandardRoomAttributeConfigs != null;

        public bool ShowSpacesConfigsGroupBox => SpaceAttributeConfigs != null || StandardSpaceAttributeConfigs != null;

        public bool ShowArticlesConfigsGroupBox => ArticleAttributeConfigs != null;

        public bool ShowAreaConfigsGroupBox => AreaAttributeConfigs != null;

        public bool ShowOccurrencesConfigsGroupBox => OccurrenceAttributeConfigs != null;

        public bool ShowSystemsConfigsGroupBox => MechanicalSystemAttributeConfigs != null || ElectricalSystemAttributeConfigs != null || PipingSystemAttributeConfigs != null;

        /// <summary>
        /// Takes the first non-null data in this order: room, space, area, standard room, standard
        /// space, occurrence. Article and system data are not in this chain. For example, when only
        /// area data was built, the area selection is returned. The chain expects at least one of
        /// these to be non-null, and the method returns null when that data has no selected option.
        /// </summary>
        public IAttributeConfigurationPersisted GetOneSelectedConfig() {
            var configs = RoomAttributeConfigs ?? SpaceAttributeConfigs ?? AreaAttributeConfigs ?? StandardRoomAttributeConfigs ?? StandardSpaceAttributeConfigs ?? OccurrenceAttributeConfigs;
            if (configs.SelectedConfiguration == null) {
                return null;
            }
            return configs.SelectedConfiguration.Configuration;
        }

        /// <summary>
        /// Saves only when CanSaveSettings is true. The dialog is closed in either case.
        /// </summary>
        public void SaveAndClose(object param) {
            if (CanSaveSettings) {
                SaveConfigs();
            }
            Close();
        }

        /// <summary>
        /// Matches exactly one flag. A combined value such as room plus standard room falls to the
        /// default branch and throws ApplicationException. A single flag whose kind was not built
        /// returns null.
        /// </summary>
        public AttributeConfigurationsData GetConfigurationsData(ShowConfigOptions configType) {
            switch (configType) {
                case ShowConfigOptions.ShowAreaAttributeConfigs:
                    return AreaAttributeConfigs;
                case ShowConfigOptions.ShowArticleAttributeConfigs:
                    return ArticleAttributeConfigs;
                case ShowConfigOptions.ShowElectricalSystemConfigs:
                    return ElectricalSystemAttributeConfigs;
                case ShowConfigOptions.ShowMechanicalSystemConfigs:
                    return MechanicalSystemAttributeConfigs;
                case ShowConfigOptions.ShowOccurrenceAttributeConfigs:
                    return OccurrenceAttributeConfigs;
                case ShowConfigOptions.ShowPipingSystemConfigs:
                    return PipingSystemAttributeConfigs;
                case ShowConfigOptions.ShowRoomAttributeConfigs:
                    return RoomAttributeConfigs;
                case ShowConfigOptions.ShowSpaceAttributeConfigs:
                    return SpaceAttributeConfigs;
                case ShowConfigOptions.ShowStandardRoomAttributeConfigs:
                    return StandardRoomAttributeConfigs;
                case ShowConfigOptions.ShowStandardSpaceAttributeConfigs:
                    return StandardSpaceAttributeConfigs;
                default:
                    throw new ApplicationException("A single configuration type has to be provided.");
            }
        }

        /// <summary>
        /// Shared by both group edit commands, so editing group categories is limited to
        /// administrators.
        /// </summary>
        private bool CanEditAttributeConfigurationGroup(object o) {
            return this.currentUser.IsAdmin;
        }
        
        /// <summary>
        /// Records, for each category group, its label and the Id of its currently selected
        /// configuration. Groups with no selection or no configuration are skipped. Two groups with
        /// the same label would make Dictionary.Add throw ArgumentException.
        /// </summary>
        private static Dictionary<string, int> SaveSubAttributeConfigurationSelection(AttributeConfigurationsData configData) {
            var selection = new Dictionary<string, int>();
            var subConfigValues = configData.SubAttributeConfigurations != null && configData.SubAttributeConfigurations.Any();
            if (subConfigValues) {
                configData.SubAttributeConfigurations
                    .Where(sac => sac.CurrentSelectionOption != null && sac.CurrentSelectionOption.Configuration != null)
                    .ForEach(s => selection.Add(s.Label, s.CurrentSelectionOption.Configuration.Id));
            }
            return selection;
        }

        /// <summary>
        /// Matches each group to a saved entry by label, then selects the option whose
        /// configuration Id equals the saved Id. Options without a configuration are skipped, and
        /// the group's selection becomes null when no Id matches.
        /// </summary>
        private static void RestoreSubAttributeConfigurationSelection(AttributeConfigurationsData configData, Dictionary<string, int> selection) {
            var subConfigValues = configData.SubAttributeConfigurations != null && configData.SubAttributeConfigurations.Any();
            if (subConfigValues) {
                configData.SubAttributeConfigurations.ForEach(s => {
                    var relevantEntry = selection.FirstOrDefault(sel => sel.Key.Equals(s.Label));
                    s.CurrentSelectionOption = s.Options.Where(o => o.Configuration != null).FirstOrDefault(o => o.Configuration.Id.Equals(relevantEntry.Value));
                });
            }
        }
        
        /// <summary>
        /// Handles each kind independently. When a kind has a selection, SaveLastUsed stores it and
        /// the configuration is pushed into the matching Plugin setter. Kinds that are null or have
        /// no selection leave Plugin unchanged.
        /// </summary>
        private void SaveConfigs() {
            if (RoomAttributeConfigs != null && RoomAttributeConfigs.SelectedConfiguration != null) {
                RoomAttributeConfigs.SaveLastUsed();
                Plugin.SetCurrentRoomAttributeConfiguration(RoomAttributeConfigs.SelectedConfiguration.Configuration);
            }
            if (StandardRoomAttributeConfigs != null && StandardRoomAttributeConfigs.SelectedConfiguration != null) {
                StandardRoomAttributeConfigs.SaveLastUsed();
                Plugin.SetCurrentStandardRoomAttributeConfiguration(StandardRoomAttributeConfigs.SelectedConfiguration.Configuration);
            }
            if (SpaceAttributeConfigs != null && SpaceAttributeConfigs.SelectedConfiguration != null) {
                SpaceAttributeConfigs.SaveLastUsed();
                Plugin.SetCurrentSpaceAttributeConfiguration(SpaceAttributeConfigs.SelectedConfiguration.Configuration);
            }
            if (StandardSpaceAttributeConfigs != null && StandardSpaceAttributeConfigs.SelectedConfiguration != null) {
                StandardSpaceAttributeConfigs.SaveLastUsed();
                Plugin.SetCurrentSpaceStandardRoomAttributeConfiguration(StandardSpaceAttributeConfigs.SelectedConfiguration.Configuration);
            }
            if (ArticleAttributeConfigs != null && ArticleAttributeConfigs.SelectedConfiguration != null) {
                ArticleAttributeConfigs.SaveLastUsed();
                Plugin.SetCurrentArticleAttributeConfiguration(ArticleAttributeConfigs.SelectedConfiguration.Configuration);
            }
            if (AreaAttributeConfigs != null && AreaAttributeConfigs.SelectedConfiguration != null) {
                AreaAttributeConfigs.SaveLastUsed();
                Plugin.SetCurrentAreaAttributeConfiguration(AreaAttributeConfigs.SelectedConfiguration.Configuration);
            }
            if (OccurrenceAttributeConfigs != null && OccurrenceAttributeConfigs.SelectedConfiguration != null) {
                OccurrenceAttributeConfigs.SaveLastUsed();
                Plugin.SetCurrentOccurrenceAttributeConfiguration(OccurrenceAttributeConfigs.SelectedConfiguration.Configuration);
            }
            if (MechanicalSystemAttributeConfigs != null && MechanicalSystemAttributeConfigs.SelectedConfiguration != null) {
                MechanicalSystemAttributeConfigs.SaveLastUsed();
                Plugin.SetCurrentMechanicalSystemConfiguration(MechanicalSystemAttributeConfigs.SelectedConfiguration.Configuration);
            }
            if (ElectricalSystemAttributeConfigs != null && ElectricalSystemAttributeConfigs.SelectedConfiguration != null) {
                ElectricalSystemAttributeConfigs.SaveLastUsed();
                Plugin.SetCurrentElectricalSystemConfiguration(ElectricalSystemAttributeConfigs.SelectedConfiguration.Configuration);
            }
            if (PipingSystemAttributeConfigs != null && PipingSystemAttributeConfigs.SelectedConfiguration != null) {
                PipingSystemAttributeConfigs.SaveLastUsed();
                Plugin.SetCurrentPipingSystemConfiguration(PipingSystemAttributeConfigs.SelectedConfiguration.Configuration);
            }
        }
        
        /// <summary>
        /// The editor's initial name comes from the group's current selection, then from the
        /// group's first option, and is otherwise empty. The sub-selections are captured before the
        /// dialog and restored after Refresh, so every group keeps its pick as long as its label
        /// and the chosen Id survive the refresh.
        /// </summary>
        private void EditSubConfiguration(object sender, AttributeConfigurationsData configurationsData) {
            var selectedGroup = sender as AttributeConfigurationCategoryGroup;
            if (selectedGroup == null) {
                return;
            }
            var configurationLabel = string.Empty;
            var configuration = selectedGroup.CurrentSelectionOption;
            if (configuration != null && configuration.Configuration != null) {
                configurationLabel = configuration.Configuration.Name;
            }
            else if (selectedGroup.Options.Any()) {
                var firstConfig = selectedGroup.Options.First();
                if (firstConfig.Configuration != null) {
                    configurationLabel = firstConfig.Configuration.Name;
                }
            }

            // Both exclusion lists come from the elements of the parent's selected configuration.
            // For example, a parent with three elements, two of which carry a Galtenix definition,
            // yields two excluded sync definitions. With no parent selection, both lists are
            // empty.
            var excludedSyncAttributeDefinitions = configurationsData.SelectedConfiguration != null ? ExcludedSyncAttributeDefinitions(configurationsData.SelectedConfiguration.Configuration) : Enumerable.Empty<IAttributeDefinition>();
            var excludedExternalAttributeDefinitions = configurationsData.SelectedConfiguration != null ? ExcludedExternalAttributeDefinitions(configurationsData.SelectedConfiguration.Configuration) : Enumerable.Empty<IExternalAttributeDefinition>();
            // The editor is offered every configuration in the clicked group's
            // CategoryConfigurationGroup, not the parent's list.
            var viewmodel = new AttributeConfigurationEditViewModel(selectedGroup.CategoryConfigurationGroup.AllConfigurations, configurationLabel, configurationsData.ConfigurationBuilder, configurationsData.ExternalAttributeManager, configurationsData.GaltenixAttributeManager, configurationsData.ConfigurationEditorWindowTitle, true, "Revit", this.currentUser, true, excludedSyncAttributeDefinitions, excludedExternalAttributeDefinitions);
            var selection = SaveSubAttributeConfigurationSelection(configurationsData);
            CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this, viewmodel);
            configurationsData.Refresh();
            RestoreSubAttributeConfigurationSelection(configurationsData, selection);
            UpdateLastSubAttributeConfig(configurationsData);
            // The sub-edit command serves both article and occurrence groups, so both properties
            // are raised to refresh the bindings.
            OnPropertyChanged("ArticleAttributeConfigs");
            OnPropertyChanged("OccurrenceAttributeConfigs");
        }

        /// <summary>
        /// Returns a new list of the non-null Galtenix definitions, in element order, with
        /// duplicates kept.
        /// </summary>
        private IEnumerable<IAttributeDefinition> ExcludedSyncAttributeDefinitions(IAttributeConfigurationPersisted fromConfiguration) {
            var galtenixAttributeDefinitions = new List<IAttributeDefinition>();
            fromConfiguration.Elements.Where(element => element.GaltenixAttributeDefinition != null).ForEach(element => galtenixAttributeDefinitions.Add(element.GaltenixAttributeDefinition));
            return new List<IAttributeDefinition>(galtenixAttributeDefinitions);
        }

        /// <summary>
        /// Same as the sync variant, but collects each element's non-null external definition.
        /// </summary>
        private IEnumerable<IExternalAttributeDefinition> ExcludedExternalAttributeDefinitions(IAttributeConfigurationPersisted fromConfiguration) {
            var externalAttributeDefintions = new List<IExternalAttributeDefinition>();
            fromConfiguration.Elements.Where(element => element.ExternalAttributeDefinition != null).ForEach(element => externalAttributeDefintions.Add(element.ExternalAttributeDefinition));
            return new List<IExternalAttributeDefinition>(externalAttributeDefintions);
        }

        /// <summary>
        /// Only configurations without an applicable-to limitation are offered, which keeps
        /// category-bound configurations out of the main editor. After the dialog closes, the data
        /// is refreshed, the sub-selections are restored, and the option chosen in the editor is
        /// reselected.
        /// </summary>
        private void EditConfiguration(AttributeConfigurationsData configData) {
            var availableConfigs = configData.ConfigurationBuilder.AllConfigurations(configData.ExternalAttributeManager).Where(c => !c.HasApplicableToLimitation);
            var currentConfigurationName = configData.SelectedConfiguration != null ? configData.SelectedConfiguration.Configuration.Name : string.Empty;
            var viewmodel = new AttributeConfigurationEditViewModel(availableConfigs, currentConfigurationName, configData.ConfigurationBuilder, configData.ExternalAttributeManager, configData.GaltenixAttributeManager, configData.ConfigurationEditorWindowTitle, true, "Revit", this.currentUser, true, null, null);
            CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this, viewmodel);
            // This snapshot is taken after the editor has closed and before Refresh rebuilds the
            // options.
            var selection = SaveSubAttributeConfigurationSelection(configData);
            configData.Refresh();
            RestoreSubAttributeConfigurationSelection(configData, selection);
            // The editor's choice is matched by Name among the selectable options. When nothing
            // matches, the selection left by Refresh stays in place.
            var selectedOption = configData.AvailableConfigurations.FirstOrDefault(c => c.IsSelectable && c.Configuration.Name == viewmodel.SelectedAttributeConfiguration.Name);
            if (selectedOption != null) {
                configData.SelectedConfiguration = selectedOption;
            }
            UpdateLastSubAttributeConfig(configData);
            // The same handler serves every kind, so all ten data properties are raised, including
            // the ones that are null.
            OnPropertyChanged("RoomAttributeConfigs");
            OnPropertyChanged("AreaAttributeConfigs");
            OnPropertyChanged("StandardRoomAttributeConfigs");
            OnPropertyChanged("SpaceAttributeConfigs");
            OnPropertyChanged("StandardSpaceAttributeConfigs");
            OnPropertyChanged("ArticleAttributeConfigs");
            OnPropertyChanged("OccurrenceAttributeConfigs");
            OnPropertyChanged("MechanicalSystemAttributeConfigs");
            OnPropertyChanged("ElectricalSystemAttributeConfigs");
            OnPropertyChanged("PipingSystemAttributeConfigs");
            // Called after every edit made through the main editor.
            Plugin.ClearConfigurations();
        }
        
        /// <summary>
        /// Asks for confirmation and shows the group label in the message. On Yes it removes the
        /// group, updates the IsLast flags, deletes the group's registry entries, then sets
        /// IsDeleted on each option's configuration and saves it. On No nothing changes.
        /// </summary>
        private void DeleteAttributeConfig(AttributeConfigurationsData parentConfigData, object sender) {
            var group = (AttributeConfigurationCategoryGroup)sender;
            MessageBoxResult result = CommonDialogService.ShowMessageBox(this, String.Format(Language.Language.GetLang("LANG_ARE_YOU_SURE_YOU_WANT_TO_DELETE_EVERY_ATTRIBUTE_IN_GROUP"), group.Label),
                Language.Language.GetLang("LANG_CONFIRM_DELETE_PLAIN"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (result == MessageBoxResult.Yes) {
                parentConfigData.SubAttributeConfigurations.Remove(group);
                UpdateLastSubAttributeConfig(parentConfigData);
                registryPersister.DeleteSelectionEntriesFromRegistry(group.CategoryConfigurationGroup);
                group.Options.Where(o => o.Configuration != null).ForEach(o => {
                    o.Configuration.IsDeleted = true;
                    o.Configuration.Save();
                });
                Notify(() => ArticleAttributeConfigs);
                Notify(() => OccurrenceAttributeConfigs);
            }
        }
        
        /// <summary>
        /// The category picker opens with the group's current categories. Cancelling leaves the
        /// group unchanged. An empty result shows an error and also leaves the group's categories
        /// unchanged. Any other result replaces CategoryIdentifiers.
        /// </summary>
        private void EditSubAttributeConfig(AttributeConfigurationsData parentConfigData, AttributeConfigurationCategoryGroup group) {
            var selectionResult = PickCategories(parentConfigData, group);
            if (!selectionResult.WasCompleted) {
                return;
            }
            var categoryIds = selectionResult.CategoryIds;
            if (!categoryIds.Any()) {
                CommonDialogService.ShowMessageBox(this, Language.Language.GetLang("LANG_YOU_WILL_HAVE_TO_PICK_AT_LEAST_ONE_CATEGORY"), Language.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            group.CategoryIdentifiers = categoryIds;
        }
        
        /// <summary>
        /// Stops if the category picker was cancelled. Otherwise the factory creates and saves a
        /// configuration for the picked categories, the editor opens on that configuration, and the
        /// result is wrapped into a new group that is appended last.
        /// </summary>
        private void AddSubAttributeConfig(AttributeConfigurationsData parentConfigData) {
            var selectionResult = PickCategories(parentConfigData);
            if (!selectionResult.WasCompleted) {
                return;
            }
            var newConfiguration = attributeConfigurationFactory.CreateSaveAttributeConfiguration(selectionResult.CategoryIds, parentConfigData.ConfigurationBuilder, parentConfigData.GaltenixAttributeManager);
            EditConfiguration(newConfiguration, parentConfigData);
            // This local variable shadows the grouper field, so the field is reached through this.
            // Only the first group built from the single new configuration is used.
            var grouper = this.grouper.CreateGroups(new List<IAttributeConfigurationPersisted>{ newConfiguration }).First();
            // Preselects the new group's first option that carries a configuration, or null if
            // there is none.
            grouper.CurrentSelectionOption = grouper.Options.FirstOrDefault(o => o.Configuration != null);
            parentConfigData.SubAttributeConfigurations.Add(grouper);
            UpdateLastSubAttributeConfig(parentConfigData);
            Notify(() => ArticleAttributeConfigs);
            Notify(() => OccurrenceAttributeConfigs);
        }

        /// <summary>
        /// Opens the editor with the given configuration as its only choice and its own name as the
        /// current name, using the parent's builder, managers and title.
        /// </summary>
        private void EditConfiguration(IAttributeConfigurationPersisted config, AttributeConfigurationsData parentConfigurationsData) {
            var viewmodel = new AttributeConfigurationEditViewModel(new List<IAttributeConfigurationPersisted>{ config }, config.Name, parentConfigurationsData.ConfigurationBuilder, parentConfigurationsData.ExternalAttributeManager, parentConfigurationsData.GaltenixAttributeManager, parentConfigurationsData.ConfigurationEditorWindowTitle, true, "Revit", this.currentUser, true, null, null);
            CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this, viewmodel);
        }
        
        /// <summary>
        /// Clears IsLast on every group, then sets it on the last one. With a single group, that
        /// group is both first and last. Both visibility notifications are raised whichever data is
        /// passed. This needs SubAttributeConfigurations to be non-null.
        /// </summary>
        private void UpdateLastSubAttributeConfig(AttributeConfigurationsData configData) {
            var subConfigValues = configData.SubAttributeConfigurations.Any();
            if (subConfigValues) {
                configData.SubAttributeConfigurations.ForEach(g => g.IsLast = false);
                configData.SubAttributeConfigurations.Last().IsLast = true;
            }
            Notify(() => IsItemAddCategoryConfigButtonVisible);
            Notify(() => IsOccurrenceAddCategoryConfigButtonVisible);
        }

        /// <summary>
        /// The result starts as the group's current categories with WasCompleted false. The
        /// selector's callback overwrites it, so closing the dialog without a callback leaves the
        /// group unchanged. The group's CategoryConfigurationGroup is wrapped in Maybe.AThing and
        /// handed to the category provider.
        /// </summary>
        private CategorySelectionResult PickCategories(AttributeConfigurationsData configurationsData, AttributeConfigurationCategoryGroup group) {
            var selectionResult = new CategorySelectionResult(group.CategoryIdentifiers, false);
            Action<CategorySelectionResult> selected = s => selectionResult = s;
            var categoryProvider = CategoriesProviderFactory.Create(data, configurationsData.ConfigurationBuilder, configurationsData.ExternalAttributeManager, Maybe.AThing<ICategoryConfigurationGroup>(group.CategoryConfigurationGroup));
            var selectionModel = new AddAttributeConfigurationForCategoryViewModel(selected, categoryProvider);
            CommonDialogService.ShowDialog<MultipleSelectorWindow>(this, selectionModel);
            return selectionResult;
        }

        /// <summary>
        /// Used for a new group. It starts with null categories and WasCompleted false, and passes
        /// Maybe Nothing because no existing group applies.
        /// </summary>
        private CategorySelectionResult PickCategories(AttributeConfigurationsData configurationsData) {
            var selectionResult = new CategorySelectionResult(null, false);
            Action<CategorySelectionResult> selected = s => selectionResult = s;
            var categoryProvider = CategoriesProviderFactory.Create(data, configurationsData.ConfigurationBuilder, configurationsData.ExternalAttributeManager, Maybe<ICategoryConfigurationGroup>.Nothing);
            var selectionModel = new AddAttributeConfigurationForCategoryViewModel(selected, categoryProvider);
            CommonDialogService.ShowDialog<MultipleSelectorWindow>(this, selectionModel);
            return selectionResult;
        }
    }
}
