/*
 * Backs a settings dialog that builds one AttributeConfigurationsData per configuration kind
 * requested in the ShowConfigOptions flags, subject to the running Revit product and the current
 * user's rights, and exposes them to the view with commands. The edit commands open the
 * configuration editor through a lazily resolved factory, then reload the affected data while
 * restoring each category group's chosen configuration by label. Item and occurrence data also
 * hold category groups that admins can add, re-scope or delete. Adding a group saves a new
 * configuration at once, and deleting one removes database rows, registry entries and cache items
 * at once. OK hands each selected configuration to the plugin, but only while CanSaveSettings is
 * true.
 */
using Autodesk.Revit.ApplicationServices;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Area;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Space;
using Torvoza.Galtenix.Revit.Systems.Domain;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration.CategorySelection;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration
{
    using Language = Torvoza.Galtenix.Language.Language;

    /// <summary>
    /// Every AttributeConfigurationsData property stays null unless ConfigureContent built it, and
    /// the view's group boxes and add-button visibility depend on that null-ness.
    /// </summary>
    public class AttributeConfigurationSelectionViewModel : ViewModelBase
    {
        /// <summary>
        /// Command context handed to the external attribute managers in ConfigureContent and to the
        /// category providers built by both PickCategories overloads.
        /// </summary>
        readonly Torvoza.Galtenix.Revit.Classes.IRevitCommandData data;

        /// <summary>
        /// Passed to every AttributeConfigurationsData, and used by AddSubAttributeConfig to wrap a
        /// newly created configuration into a category group.
        /// </summary>
        readonly IAttributeConfigurationGrouper grouper;

        /// <summary>
        /// Shared with every AttributeConfigurationsData. DeleteAttributeConfig also uses it to
        /// drop the registry selection entries of a removed group.
        /// </summary>
        readonly ICategorySelectionRegistryPersister registryPersister;

        /// <summary>
        /// Creates and saves the category-bound configuration in AddSubAttributeConfig.
        /// </summary>
        readonly IAttributeConfigurationFactory attributeConfigurationFactory;

        /// <summary>
        /// Its IsAddonAdmin flag picks the button caption and gates the add, edit-group and delete
        /// commands.
        /// </summary>
        readonly Domain.IUser currentUser;

        /// <summary>
        /// Wrapped in Lazy, so the editor factory is resolved only when the first editor window is
        /// opened through .Value.
        /// </summary>
        readonly Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory;

        /// <summary>
        /// DeleteAttributeConfig calls ClearItem on it for each configuration it deletes from the
        /// database.
        /// </summary>
        readonly Domain.INotThreadSafeItemCache itemCache;

        /// <summary>
        /// Localized caption shared by all ten edit buttons, chosen once in the constructor.
        /// </summary>
        readonly string buttonTitle;

        /// <summary>
        /// Stores the services, chooses the caption, wires every command and only then builds the
        /// requested configuration data.
        /// </summary>
        public AttributeConfigurationSelectionViewModel(Torvoza.Galtenix.Revit.Classes.IRevitCommandData data,
            ShowConfigOptions options,
            IAttributeConfigurationGrouper grouper,
            ICategorySelectionRegistryPersister registryPersister,
            IAttributeConfigurationFactory attributeConfigurationFactory,
            Domain.IUser currentUser,
            Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory,
            Domain.INotThreadSafeItemCache itemCache)
        {
            this.data = data;
            this.grouper = grouper;
            this.registryPersister = registryPersister;
            this.attributeConfigurationFactory = attributeConfigurationFactory;
            this.currentUser = currentUser;
            this.configEditorViewModelFactory = configEditorViewModelFactory;
            this.itemCache = itemCache;

            // Admins get the edit caption and everyone else the view caption. The choice is fixed
            // for the dialog's lifetime because it is computed only here.
            buttonTitle = currentUser.IsAddonAdmin ? Language.GetLang("LANG_EDIT") : Language.GetLang("LANG_VIEW");

            // The lambdas below read the configuration properties when they run, not when they are
            // created. They therefore see the values ConfigureContent assigns further down, even
            // though the commands are built first.
            OkCommand = new DelegateCommand(SaveAndClose);
            // The ten plain edit commands have no canExecute, so they stay enabled whatever the
            // user's rights.
            EditRoomAttributeConfigsCommand = new DelegateCommand(o => EditConfiguration(RoomAttributeConfigs));
            EditStandardRoomAttributeConfigsCommand = new DelegateCommand(o => EditConfiguration(StandardRoomAttributeConfigs));
            EditSpaceAttributeConfigsCommand = new DelegateCommand(o => EditConfiguration(SpaceAttributeConfigs));
            EditStandardSpaceAttributeConfigsCommand = new DelegateCommand(o => EditConfiguration(StandardSpaceAttributeConfigs));
            EditArticleAttributeConfigsCommand = new DelegateCommand(o => EditConfiguration(ArticleAttributeConfigs));
            EditAreaAttributeConfigsCommand = new DelegateCommand(o => EditConfiguration(AreaAttributeConfigs));
            EditOccurrenceAttributeConfigsCommand = new DelegateCommand(o => EditConfiguration(OccurrenceAttributeConfigs));
            EditMechanicalSystemAttributeConfigsCommand = new DelegateCommand(o => EditConfiguration(MechanicalSystemAttributeConfigs));
            EditElectricalSystemAttributeConfigsCommand = new DelegateCommand(o => EditConfiguration(ElectricalSystemAttributeConfigs));
            EditPipingSystemAttributeConfigsCommand = new DelegateCommand(o => EditConfiguration(PipingSystemAttributeConfigs));

            // The command parameter is expected to be the category group. EditSubConfiguration
            // returns without doing anything for any other parameter.
            EditSubArticleAttributeConfigsCommand = new DelegateCommand(o => EditSubConfiguration(o, ArticleAttributeConfigs));
            EditSubOccurrenceAttributeConfigsCommand = new DelegateCommand(o => EditSubConfiguration(o, OccurrenceAttributeConfigs));
            // Adding, editing and deleting category groups is enabled only while the current user
            // is an addon admin.
            AddArticleAttributeConfigurationGroupCommand = new DelegateCommand(
                o => AddSubAttributeConfig(ArticleAttributeConfigs),
                o => this.currentUser.IsAddonAdmin);
            // The parameter is cast directly, so a parameter of another type throws
            // InvalidCastException when the command runs.
            EditArticleAttributeConfigurationGroupCommand = new DelegateCommand(
                o => EditSubAttributeConfig(ArticleAttributeConfigs, (AttributeConfigurationCategoryGroup) o),
                CanEditAttributeConfigurationGroup);
            EditOccurrenceAttributeConfigurationGroupCommand = new DelegateCommand(
                o => EditSubAttributeConfig(OccurrenceAttributeConfigs, (AttributeConfigurationCategoryGroup)o),
                CanEditAttributeConfigurationGroup);
            AddOccurenceAttributeConfigurationGroupCommand = new DelegateCommand(
                o => AddSubAttributeConfig(OccurrenceAttributeConfigs),
                o => this.currentUser.IsAddonAdmin);
            // Both delete commands pass the raw parameter, and DeleteAttributeConfig does the cast
            // to the group.
            DeleteArticleAttributeConfigurationGroupCommand = new DelegateCommand(o => DeleteAttributeConfig(ArticleAttributeConfigs, o), o => this.currentUser.IsAddonAdmin);
            DeleteOccurrenceAttributeConfigurationGroupCommand = new DelegateCommand(o => DeleteAttributeConfig(OccurrenceAttributeConfigs, o), o => this.currentUser.IsAddonAdmin);

            // Builds the configuration data. SetButtonTitles only copies the caption and does not
            // depend on that data.
            ConfigureContent(data, options, grouper);
            SetButtonTitles();
        }

        /// <summary>
        /// All ten captions receive the same buttonTitle in SetButtonTitles. They have public
        /// setters, but this class assigns them only there.
        /// </summary>
        public string EditStandardRoomButtonTitle { get; set; }
        public string EditRoomButtonTitle { get; set; }
        public string EditMechanicalSystemButtonTitle { get; set; }
        public string EditElectricalSystemButtonTitle { get; set; }
        public string EditPipingSystemButtonTitle { get; set; }
        public string EditArticleButtonTitle { get; set; }
        public string EditOccurenceButtonTitle { get; set; }
        public string EditAreaButtonTitle { get; set; }
        public string EditSpaceButtonTitle { get; set; }
        public string EditStandardSpaceButtonTitle { get; set; }


        /// <summary>
        /// Each of these is null when its flag was not requested, or when the product or rights
        /// checks in ConfigureContent excluded it.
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
        /// True only when item data exists and has no category groups yet: zero groups gives true,
        /// one group gives false. UpdateLastSubAttributeConfig raises its change notification after
        /// the list changes.
        /// </summary>
        public bool IsItemAddCategoryConfigButtonVisible
        {
            get
            {
                return ArticleAttributeConfigs != null && !ArticleAttributeConfigs.SubAttributeConfigurations.Any();
            }
        }

        /// <summary>
        /// Same rule for occurrence data, notified through the same UpdateLastSubAttributeConfig
        /// call.
        /// </summary>
        public bool IsOccurrenceAddCategoryConfigButtonVisible
        {
            get
            {
                return OccurrenceAttributeConfigs != null && !OccurrenceAttributeConfigs.SubAttributeConfigurations.Any();
            }
        }

        /// <summary>
        /// Read by SaveAndClose. While false, OK closes the dialog without persisting any
        /// selection.
        /// </summary>
        public bool CanSaveSettings { get; set; }

        public bool CanNotSaveSettings => !CanSaveSettings;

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

        public string WindowTitle
        {
            get
            {
                return Language.GetLang("LANG_ATTRIBUTE_CONFIGURATION_SETTINGS");
            }
        }

        /// <summary>
        /// The rooms box shows if either room data was built, and the systems box shows if any of
        /// the three system data was built.
        /// </summary>
        public bool ShowRoomsConfigsGroupBox => RoomAttributeConfigs != null || StandardRoomAttributeConfigs != null;
        public bool ShowSpacesConfigsGroupBox => SpaceAttributeConfigs != null || StandardSpaceAttributeConfigs != null;
        public bool ShowArticlesConfigsGroupBox => ArticleAttributeConfigs != null;
        public bool ShowAreaConfigsGroupBox => AreaAttributeConfigs != null;
        public bool ShowOccurrencesConfigsGroupBox => OccurrenceAttributeConfigs != null;
        public bool ShowSystemsConfigsGroupBox => MechanicalSystemAttributeConfigs != null || ElectricalSystemAttributeConfigs != null || PipingSystemAttributeConfigs != null;

        /// <summary>
        /// Takes the first built data in the order Room, Space, Area, StandardRoom, StandardSpace,
        /// Occurrence and returns its selected configuration. Item and system data are never
        /// considered. The result is null when that data has no selection.
        /// </summary>
        public IAttributeConfigurationPersisted GetOneSelectedConfig()
        {
            var configData = RoomAttributeConfigs ?? SpaceAttributeConfigs ?? AreaAttributeConfigs ?? StandardRoomAttributeConfigs ?? StandardSpaceAttributeConfigs ?? OccurrenceAttributeConfigs;
            return configData.SelectedConfiguration?.Configuration;
        }

        public void SaveAndClose(object param)
        {
            // The dialog always closes, with a true dialog result. The selections are persisted only
            // while CanSaveSettings is true.
            if (CanSaveSettings) SaveConfigs();
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Maps exactly one ShowConfigOptions flag to its data. A combined value such as
        /// ShowRoomAttributeConfigs | ShowAreaAttributeConfigs matches no case and throws, as does
        /// zero. The returned data can still be null when that kind was not built.
        /// </summary>
        public AttributeConfigurationsData GetConfigurationsData(ShowConfigOptions configType)
        {
            switch (configType)
            {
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

        void SetButtonTitles()
        {
            EditStandardRoomButtonTitle = buttonTitle;
            EditRoomButtonTitle = buttonTitle;
            EditMechanicalSystemButtonTitle = buttonTitle;
            EditElectricalSystemButtonTitle = buttonTitle;
            EditPipingSystemButtonTitle = buttonTitle;
            EditArticleButtonTitle = buttonTitle;
            EditOccurenceButtonTitle = buttonTitle;
            EditAreaButtonTitle = buttonTitle;
            EditSpaceButtonTitle = buttonTitle;
            EditStandardSpaceButtonTitle = buttonTitle;
        }

        /// <summary>
        /// Applies the same admin rule as the add and delete commands. It is a named method because
        /// it serves as the canExecute of both group edit commands.
        /// </summary>
        bool CanEditAttributeConfigurationGroup(object o)
        {
           return this.currentUser.IsAddonAdmin;
        }

        /// <summary>
        /// Records each category group's chosen configuration Id, keyed by the group's label.
        /// Groups without a selected configuration are left out, and a null or empty group list
        /// gives an empty dictionary. Because labels are dictionary keys, two groups with the same
        /// label make Dictionary.Add throw ArgumentException.
        /// </summary>
        static Dictionary<string, int> SaveSubAttributeConfigurationSelection(AttributeConfigurationsData configData)
        {
            var selection = new Dictionary<string, int>();
            var hasAddCategoryconfigGroups = (configData.SubAttributeConfigurations != null
                        && configData.SubAttributeConfigurations.Any());

            if (hasAddCategoryconfigGroups)
            {
                configData.SubAttributeConfigurations
                 .Where(sac => sac.CurrentSelectionOption != null && sac.CurrentSelectionOption.Configuration != null)
                 .ForEach(s => selection.Add(s.Label, s.CurrentSelectionOption.Configuration.Id));
            }

            return selection;
        }

        /// <summary>
        /// Reapplies a saved selection by label after Refresh has reloaded the groups. Each group
        /// gets the option whose configuration Id matches the saved Id: saved {"Doors": 12} selects
        /// the option with Id 12 in the group labelled Doors. When no entry has the group's label,
        /// FirstOrDefault returns a default pair with Value 0, so the group gets an option with Id
        /// 0 or, failing that, null.
        /// </summary>
        static void RestoreSubAttributeConfigurationSelection(AttributeConfigurationsData configData, Dictionary<string, int> selection)
        {
            var hasAddCategoryconfigGroups = (configData.SubAttributeConfigurations != null
                       && configData.SubAttributeConfigurations.Any());

            if (hasAddCategoryconfigGroups)
            {
                configData.SubAttributeConfigurations.ForEach(s =>
                {
                    var relevantEntry = selection.FirstOrDefault(sel => sel.Key.Equals(s.Label));
                    s.CurrentSelectionOption = s.Options.Where(o => o.Configuration != null).FirstOrDefault(o => o.Configuration.Id.Equals(relevantEntry.Value));
                });
            }
        }

        /// <summary>
        /// Builds only the data whose flags are set. The two room kinds share one external room
        /// manager and the two space kinds share one space manager. Item and occurrence data each
        /// take default categories from the article manager. The three system kinds share one
        /// SystemConfigurationAttributeDefinitionManager.
        /// </summary>
        void ConfigureContent(Torvoza.Galtenix.Revit.Classes.IRevitCommandData data, ShowConfigOptions options, IAttributeConfigurationGrouper grouper)
        {
            if (options.HasFlag(ShowConfigOptions.ShowRoomAttributeConfigs)
                || options.HasFlag(ShowConfigOptions.ShowStandardRoomAttributeConfigs))
            {
               // Created once and passed to both room data, and only when at least one room flag
               // is set.
               var externalRoomManager = RevitExternalRoomAttributeManager.Create(data);

               if (options.HasFlag(ShowConfigOptions.ShowRoomAttributeConfigs))
               {
                  RoomAttributeConfigs = new AttributeConfigurationsData(
                     RoomAttributeConfigurationBuilder.GetBuilderWrite(),
                     externalRoomManager, new RoomConfigurationAttributeDefinitionManager(),
                     Language.GetLang("LANG_ROOM_ATTRIBUTE_CONFIGURATION_EDITOR"),
                     grouper, registryPersister);
               }

               if (options.HasFlag(ShowConfigOptions.ShowStandardRoomAttributeConfigs))
               {
                  StandardRoomAttributeConfigs = new AttributeConfigurationsData(
                     StandardRoomAttributeConfigurationBuilder.GetBuilderWrite(),
                     externalRoomManager, new RoomTemplateConfigurationAttributeDefinitionManager(),
                     Language.GetLang("LANG_ROOM_TEMPLATE_ATTRIBUTE_CONFIGURATION_EDITOR"),
                     grouper, registryPersister);
               }

            }


            // Area data has no product check, unlike the space and system data below.
            if (options.HasFlag(ShowConfigOptions.ShowAreaAttributeConfigs))
            {
                var externalAreaManager = RevitExternalAreaAttributeManager.Create(data);
               AreaAttributeConfigs = new AttributeConfigurationsData(
                  AreaRoomLevelAttributeConfigurationBuilder.GetBuilderWrite(),
                  externalAreaManager, new RoomLevelConfigurationAttributeDefinitionManager(),
                  Language.GetLang("LANG_AREA_CONFIGURATION_EDITOR"),
                  grouper, registryPersister);
            }
            // Spaces are only built in the Revit, MEP or Structure product. Other products leave
            // them null even when requested, which also hides their group box.
            if (data.Document.Application.Product == ProductType.Revit ||
                data.Document.Application.Product == ProductType.MEP ||
                data.Document.Application.Product == ProductType.Structure)
            {
                if (options.HasFlag(ShowConfigOptions.ShowSpaceAttributeConfigs) || options.HasFlag(ShowConfigOptions.ShowStandardSpaceAttributeConfigs))
                {
                    // Created once and shared by both space data, only when at least one space
                    // flag is set.
                    var externalSpaceManager = RevitExternalSpaceAttributeManager.Create(data);
                    if (options.HasFlag(ShowConfigOptions.ShowSpaceAttributeConfigs))
                    {
                        SpaceAttributeConfigs = new AttributeConfigurationsData(
                           SpaceAttributeConfigurationBuilder.GetBuilderWrite(),
                           externalSpaceManager, new RoomConfigurationAttributeDefinitionManager(),
                           Language.GetLang("LANG_MEP_SPACE_ATTRIBUTE_CONFIGURATION_EDITOR"),
                           grouper, registryPersister);
                    }
                    if (options.HasFlag(ShowConfigOptions.ShowStandardSpaceAttributeConfigs))
                    {
                        StandardSpaceAttributeConfigs = new AttributeConfigurationsData(
                           SpaceStandardRoomAttributeConfigurationBuilder.GetBuilderWrite(),
                           externalSpaceManager, new RoomTemplateConfigurationAttributeDefinitionManager(),
                           Language.GetLang("LANG_MEP_SPACE_TEMPLATE_ATTRIBUTE_CONFIGURATION_EDITOR"),
                           grouper, registryPersister);
                    }
                }
            }

            // Item data also requires EquipmentRights at or below AccessRights.EditAccess in the
            // enum's ordering. Otherwise it stays null and its group box is hidden.
            if (options.HasFlag(ShowConfigOptions.ShowArticleAttributeConfigs) && ProjectBase.CurrentInstance.CurrentUser.EquipmentRights <= AccessRights.EditAccess)
            {
                var defaultCategories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);
                var externalItemManager = new RevitExternalArticleAttributeManager(data, defaultCategories);
                ArticleAttributeConfigs = new AttributeConfigurationsData(
                 ArticleAttributeConfigurationBuilder.GetBuilderWrite(),
                 externalItemManager,
                 new ArticleConfigurationAttributeDefinitionManager(), 
                 Language.GetLang("LANG_ITEM_ATTRIBUTE_CONFIGURATION_EDITOR"),
                 grouper, registryPersister);
                // Marks the last category group and raises the add-button visibility notifications
                // for the freshly built data.
                UpdateLastSubAttributeConfig(ArticleAttributeConfigs);
            }

            if (options.HasFlag(ShowConfigOptions.ShowOccurrenceAttributeConfigs) && ProjectBase.CurrentInstance.CurrentUser.EquipmentRights <= AccessRights.EditAccess)
            {
                // Occurrence data also takes its default categories from the article manager, but
                // wraps them in an instance manager instead.
                var defaultCategories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);
                var externalItemManager = new RevitExternalInstanceAttributeManager(data, defaultCategories);
                OccurrenceAttributeConfigs = new AttributeConfigurationsData(
                 OccurrenceAttributeConfigurationBuilder.GetBuilderWrite(),
                 externalItemManager, new OccurrenceConfigurationAttributeDefinitionManager(),
                 Language.GetLang("LANG_OCCURRENCE_DATA_ATTRIBUTE_CONFIGURATION_EDITOR"),
                 grouper, registryPersister);
                UpdateLastSubAttributeConfig(OccurrenceAttributeConfigs);
            }

            // Systems need the Revit, MEP or Structure product and SystemRights at or below
            // EditAccess. Other products leave all three system groups null.
            if (data.Document.Application.Product == ProductType.Revit ||
               data.Document.Application.Product == ProductType.MEP ||
               data.Document.Application.Product == ProductType.Structure)
            {
                if (ProjectBase.CurrentInstance.CurrentUser.SystemRights <= AccessRights.EditAccess)
                {
                    // Masking with the three system flags and comparing to zero tests whether at
                    // least one system kind was requested, so the shared manager is created only
                    // then.
                    if ((options & (ShowConfigOptions.ShowMechanicalSystemConfigs | ShowConfigOptions.ShowElectricalSystemConfigs | ShowConfigOptions.ShowPipingSystemConfigs)) > 0)
                    {
                        // This single instance is passed to each system builder and also serves as
                        // each system data's attribute manager.
                        var galtenixSystemManager = new SystemConfigurationAttributeDefinitionManager();
                        if (options.HasFlag(ShowConfigOptions.ShowMechanicalSystemConfigs))
                        {
                           MechanicalSystemAttributeConfigs = new AttributeConfigurationsData(
                              MechanicalSystemConfigurationBuilder.GetBuilderWrite(galtenixSystemManager),
                              new MechanicalSystemExternalAttributeManager(data), galtenixSystemManager,
                              Language.GetLang("LANG_MECHANICAL_SYSTEMS_CONFIGURATION_EDITOR"),
                              grouper, registryPersister);
                        }
                        if (options.HasFlag(ShowConfigOptions.ShowElectricalSystemConfigs))
                        {
                           ElectricalSystemAttributeConfigs = new AttributeConfigurationsData(
                              ElectricalSystemConfigurationBuilder.GetBuilderWrite(galtenixSystemManager),
                              new ElectricalSystemExternalAttributeManager(data), galtenixSystemManager,
                              Language.GetLang("LANG_ELECTRICAL_SYSTEMS_CONFIGURATION_EDITOR"),
                              grouper, registryPersister);
                        }
                        if (options.HasFlag(ShowConfigOptions.ShowPipingSystemConfigs))
                        {
                           PipingSystemAttributeConfigs = new AttributeConfigurationsData(
                              PipingSystemConfigurationBuilder.GetBuilderWrite(galtenixSystemManager),
                              new PipingSystemExternalAttributeManager(data), galtenixSystemManager,
                              Language.GetLang("LANG_PIPING_SYSTEMS_CONFIGURATION_EDITOR"),
                              grouper, registryPersister);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each built data that has a selection, stores that selection as last used and makes
        /// it the plugin's current configuration of that kind. Data without a selection is skipped,
        /// and the plugin is not called for that kind.
        /// </summary>
        void SaveConfigs()
        {
            if (RoomAttributeConfigs?.SelectedConfiguration != null)
            {
                RoomAttributeConfigs.SaveLastUsed();
                GaltenixRevitPlugin.Plugin.SetCurrentRoomAttributeConfiguration(RoomAttributeConfigs.SelectedConfiguration.Configuration);
            }

            if (StandardRoomAttributeConfigs?.SelectedConfiguration != null)
            {
                StandardRoomAttributeConfigs.SaveLastUsed();
                GaltenixRevitPlugin.Plugin.SetCurrentStandardRoomAttributeConfiguration(StandardRoomAttributeConfigs.SelectedConfiguration.Configuration);
            }

            if (SpaceAttributeConfigs?.SelectedConfiguration != null)
            {
                SpaceAttributeConfigs.SaveLastUsed();
                GaltenixRevitPlugin.Plugin.SetCurrentSpaceAttributeConfiguration(SpaceAttributeConfigs.SelectedConfiguration.Configuration);
            }

            if (StandardSpaceAttributeConfigs?.SelectedConfiguration != null)
            {
                StandardSpaceAttributeConfigs.SaveLastUsed();
                GaltenixRevitPlugin.Plugin.SetCurrentSpaceStandardRoomAttributeConfiguration(StandardSpaceAttributeConfigs.SelectedConfiguration.Configuration);
            }

            if (ArticleAttributeConfigs?.SelectedConfiguration != null)
            {
                ArticleAttributeConfigs.SaveLastUsed();
                GaltenixRevitPlugin.Plugin.SetCurrentArticleAttributeConfiguration(ArticleAttributeConfigs.SelectedConfiguration.Configuration);
            }

            if (AreaAttributeConfigs?.SelectedConfiguration != null)
            {
                AreaAttributeConfigs.SaveLastUsed();
                GaltenixRevitPlugin.Plugin.SetCurrentAreaAttributeConfiguration(AreaAttributeConfigs.SelectedConfiguration.Configuration);
            }

            if (OccurrenceAttributeConfigs?.SelectedConfiguration != null)
            {
                OccurrenceAttributeConfigs.SaveLastUsed();
                GaltenixRevitPlugin.Plugin.SetCurrentOccurrenceAttributeConfiguration(OccurrenceAttributeConfigs.SelectedConfiguration.Configuration);
            }

            if (MechanicalSystemAttributeConfigs?.SelectedConfiguration != null)
            {
                MechanicalSystemAttributeConfigs.SaveLastUsed();
                GaltenixRevitPlugin.Plugin.SetCurrentMechanicalSystemConfiguration(MechanicalSystemAttributeConfigs.SelectedConfiguration.Configuration);
            }

            if (ElectricalSystemAttributeConfigs?.SelectedConfiguration != null)
            {
                ElectricalSystemAttributeConfigs.SaveLastUsed();
                GaltenixRevitPlugin.Plugin.SetCurrentElectricalSystemConfiguration(ElectricalSystemAttributeConfigs.SelectedConfiguration.Configuration);
            }

            if (PipingSystemAttributeConfigs?.SelectedConfiguration != null)
            {
                PipingSystemAttributeConfigs.SaveLastUsed();
                GaltenixRevitPlugin.Plugin.SetCurrentPipingSystemConfiguration(PipingSystemAttributeConfigs.SelectedConfiguration.Configuration);
            }
        }

        /// <summary>
        /// Opens the editor over every configuration of one category group. It preselects the
        /// group's chosen configuration, else the first option's configuration, else nothing,
        /// signalled by an empty name.
        /// </summary>
        void EditSubConfiguration(object sender, AttributeConfigurationsData configurationsData)
        {
            if (!(sender is AttributeConfigurationCategoryGroup item))
            {
                return;
            }

            var configName = string.Empty;
            if (item.CurrentSelectionOption != null && item.CurrentSelectionOption.Configuration != null)
            {
                configName = item.CurrentSelectionOption.Configuration.Name;
            }
            else if (item.Options.Any() && item.Options.First().Configuration != null)
            {
                configName = item.Options.First().Configuration.Name;
            }

            // Attribute definitions already used by the parent's selected configuration are passed
            // to the editor as exclusions. With no parent selection, both lists are empty.
            var excludeAttributeIds = configurationsData.SelectedConfiguration != null ? ExcludedSyncAttributeDefinitions(configurationsData.SelectedConfiguration.Configuration) : Enumerable.Empty<IAttributeDefinition>();
            var excludeExternalAttributeIds = configurationsData.SelectedConfiguration != null ? ExcludedExternalAttributeDefinitions(configurationsData.SelectedConfiguration.Configuration) : Enumerable.Empty<IExternalAttributeDefinition>();

            // OfType keeps only AttributeConfiguration instances and drops other implementations
            // without error.
            var configurations = item.CategoryConfigurationGroup.AllConfigurations.OfType<AttributeConfiguration>();
            var viewModel = configEditorViewModelFactory.Value.Create(
                 configurations,
                 configName,
                 configurationsData.ConfigurationBuilder,
                 configurationsData.ExternalAttributeManager,
                 configurationsData.GaltenixAttributeManager,
                 configurationsData.ConfigurationEditorWindowTitle,
                 true,
                 Language.GetLang("LANG_REVIT_PARAMETER"),
                 new CreateNewRevitParameter(configurationsData.GaltenixAttributeManager, configurationsData.ExternalAttributeManager),
                 excludeAttributeIds,
                 excludeExternalAttributeIds);

            // The selections are captured before the editor opens, so changes made in the editor
            // cannot alter what gets restored after the refresh.
            var savedSelection = SaveSubAttributeConfigurationSelection(configurationsData);

            DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this, viewModel);

            // Reloads the data once the editor dialog returns. The restore then puts each group
            // back on the configuration Id it had before.
            configurationsData.Refresh();

            RestoreSubAttributeConfigurationSelection(configurationsData, savedSelection);

            // Refresh can rebuild the group list, so IsLast and the add-button visibility are
            // recomputed.
            UpdateLastSubAttributeConfig(configurationsData);

            // Only item and occurrence data have category groups, so only those two bindings are
            // raised.
            OnPropertyChanged("ArticleAttributeConfigs");
            OnPropertyChanged("OccurrenceAttributeConfigs");
        }

        /// <summary>
        /// Collects every non-null Galtenix attribute definition from the configuration's elements,
        /// duplicates included, into a new list.
        /// </summary>
        IEnumerable<IAttributeDefinition> ExcludedSyncAttributeDefinitions(IAttributeConfigurationPersisted fromConfiguration)
        {
            var galtenixAttributeDefinitions = new List<IAttributeDefinition>();

            fromConfiguration.Elements
                .Where(element => element.GaltenixAttributeDefinition != null).ForEach(element =>
                {
                    galtenixAttributeDefinitions.Add(element.GaltenixAttributeDefinition);
                });

            var excludeAttributeIds = new List<IAttributeDefinition>(galtenixAttributeDefinitions);
            return excludeAttributeIds;
        }
        /// <summary>
        /// Same collection as above, for the elements' external attribute definitions.
        /// </summary>
        IEnumerable<IExternalAttributeDefinition> ExcludedExternalAttributeDefinitions(IAttributeConfigurationPersisted fromConfiguration)
        {
            var externalAttributeDefintions = new List<IExternalAttributeDefinition>();

            fromConfiguration.Elements.Where(element => element.ExternalAttributeDefinition != null).ForEach(element =>
            {
                externalAttributeDefintions.Add(element.ExternalAttributeDefinition);
            });

            var excludeAttributeIds = new List<IExternalAttributeDefinition>(externalAttributeDefintions);
            return excludeAttributeIds;
        }

        /// <summary>
        /// Lists the configurations without HasApplicableToLimitation and opens the editor on them.
        /// Afterwards it reloads the data, keeps the group selections and reselects by the name the
        /// editor ended on.
        /// </summary>
        void EditConfiguration(AttributeConfigurationsData configData)
        {
            var configurations = configData.ConfigurationBuilder.AllConfigurations(configData.ExternalAttributeManager)
                .Where(c => !c.HasApplicableToLimitation).OfType<AttributeConfiguration>();

            // Preselects the current configuration by name, or nothing with an empty name.
            var configName = configData.SelectedConfiguration != null ? configData.SelectedConfiguration.Configuration.Name : string.Empty;

            var viewModel = configEditorViewModelFactory.Value.Create(configurations,
                configName,
                configData.ConfigurationBuilder,
                configData.ExternalAttributeManager,
                configData.GaltenixAttributeManager,
                configData.ConfigurationEditorWindowTitle,
                true,
                Language.GetLang("LANG_REVIT_PARAMETER"),
                new CreateNewRevitParameter(configData.GaltenixAttributeManager, configData.ExternalAttributeManager));

            DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this, viewModel);

            // retain the subconfiguration selections when the parent config selection is refreshed
            var savedSelection = SaveSubAttributeConfigurationSelection(configData);
            configData.Refresh();
            RestoreSubAttributeConfigurationSelection(configData, savedSelection);

            // Reselects the configuration whose name matches the editor's final selection,
            // provided it is selectable. When nothing matches, the selection left by the refresh
            // stays.
            var chosenConfig = configData.AvailableConfigurations.FirstOrDefault(c => c.IsSelectable
               && c.Configuration.Name == viewModel.SelectedAttributeConfiguration.Name);
            if (chosenConfig != null)
                configData.SelectedConfiguration = chosenConfig;

            UpdateLastSubAttributeConfig(configData);

            // All ten bindings are raised, although only configData was edited, because this
            // method serves every kind.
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

            // Runs after every edit, whether or not the editor changed anything.
            GaltenixRevitPlugin.Plugin.ClearConfigurations();
        }

        /// <summary>
        /// Asks for confirmation, showing the group's label, and changes nothing on No. On Yes, it
        /// removes the group from the parent, updates IsLast and the add-button visibility, and
        /// removes the group's registry selection entries. It then deletes each option's
        /// configuration from the database and the item cache.
        /// </summary>
        void DeleteAttributeConfig(AttributeConfigurationsData parentConfigData, object sender)
        {
            // The cast throws InvalidCastException for any other parameter type.
            var group = (AttributeConfigurationCategoryGroup)sender;
            var result = DialogServiceBase.CommonDialogService.ShowMessageBox(this, string.Format(Language.GetLang("LANG_ARE_YOU_SURE_YOU_WANT_TO_DELETE_EVERY_ATTRIBUTE_IN_GROUP"), group.Label),
                        Language.GetLang("LANG_CONFIRM_DELETE_PLAIN"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

            if (result == MessageBoxResult.Yes)
            {
                // The group leaves the parent's list before its configurations are deleted from
                // storage.
                parentConfigData.SubAttributeConfigurations.Remove(group);
                UpdateLastSubAttributeConfig(parentConfigData);
                registryPersister.DeleteSelectionEntriesFromRegistry(group.CategoryConfigurationGroup);
                group.Options.Where(o => o.Configuration != null).ForEach(o =>
                {
                    // A new persister is created for each configuration, and each configuration is
                    // deleted and cleared from the cache in turn.
                    var configPersister = new DbItemPersister<AttributeConfiguration>();
                    configPersister.Delete((AttributeConfiguration)o.Configuration);
                    itemCache.ClearItem((AttributeConfiguration)o.Configuration);
                });
                
                Notify(() => ArticleAttributeConfigs);
                Notify(() => OccurrenceAttributeConfigs);
            }
        }

        /// <summary>
        /// Lets an admin change which categories a group covers. Cancelling leaves the group
        /// unchanged. Confirming with no categories shows an error and also keeps the old
        /// identifiers.
        /// </summary>
        void EditSubAttributeConfig(AttributeConfigurationsData parentConfigData, AttributeConfigurationCategoryGroup group)
        {
            var result = PickCategories(parentConfigData, group);

            if (!result.WasCompleted)
            {
                return;
            }

            if (!result.CategoryIds.Any())
            {
                DialogServiceBase.CommonDialogService.ShowMessageBox(this,
                    Language.GetLang("LANG_YOU_WILL_HAVE_TO_PICK_AT_LEAST_ONE_CATEGORY"), 
                    Language.GetLang("LANG_ERROR"), 
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // Only the identifiers are replaced. No persister or registry call happens here.
            group.CategoryIdentifiers = result.CategoryIds;
        }

        /// <summary>
        /// Picks categories, creates and saves a configuration bound to them, and opens the editor
        /// on it alone. It then wraps the configuration in a new group appended to the parent's
        /// list. Cancelling the picker stops before anything is created. Unlike
        /// EditSubAttributeConfig, an empty category list is not rejected here.
        /// </summary>
        void AddSubAttributeConfig(AttributeConfigurationsData parentConfigData)
        {
            var result = PickCategories(parentConfigData);

            if (!result.WasCompleted)
            {
                return;
            }

            // This persister is handed to the factory along with the categories, builder and
            // attribute manager.
            var persister = new AttributeConfigurationPersister(
                 new AttributeConfigurationMapper(),
                 new SqlExecuter(),
                 ProjectBase.CurrentInstance.Cache);

            var newConfig = attributeConfigurationFactory.CreateSaveAttributeConfiguration(
                result.CategoryIds,
                parentConfigData.ConfigurationBuilder,
                parentConfigData.GaltenixAttributeManager,
                persister);

            // eventual changes are not needed, there won't be sub configs for the new category configuration
            EditConfiguration(newConfig, parentConfigData);

            // First takes the group built from the single configuration and throws
            // InvalidOperationException if the grouper returns none.
            var newCategoryGroup = grouper.CreateGroups(new List<IAttributeConfigurationPersisted> { newConfig }).First();
            // Selects the first option that carries a configuration, or null if none does.
            newCategoryGroup.CurrentSelectionOption = newCategoryGroup.Options.FirstOrDefault(o => o.Configuration != null);

            // Appended at the end, so the following UpdateLastSubAttributeConfig moves the IsLast
            // flag onto it.
            parentConfigData.SubAttributeConfigurations.Add(newCategoryGroup);

            UpdateLastSubAttributeConfig(parentConfigData);

            Notify(() => ArticleAttributeConfigs);
            Notify(() => OccurrenceAttributeConfigs);
        }

        /// <summary>
        /// Opens the editor on this one configuration. The cast throws InvalidCastException for
        /// other IAttributeConfigurationPersisted implementations. Nothing is refreshed or notified
        /// afterwards.
        /// </summary>
        void EditConfiguration(IAttributeConfigurationPersisted config, AttributeConfigurationsData parentConfigurationsData)
        {
           var configurations = new List<AttributeConfiguration>() { (AttributeConfiguration)config };
            var viewModel = configEditorViewModelFactory.Value.Create(
                configurations,
                config.Name,
                parentConfigurationsData.ConfigurationBuilder,
                parentConfigurationsData.ExternalAttributeManager,
                parentConfigurationsData.GaltenixAttributeManager,
                parentConfigurationsData.ConfigurationEditorWindowTitle,
                true,
                Language.GetLang("LANG_REVIT_PARAMETER"),
                new CreateNewRevitParameter(parentConfigurationsData.GaltenixAttributeManager, parentConfigurationsData.ExternalAttributeManager)
            );
            DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this, viewModel);
        }

        /// <summary>
        /// Keeps exactly one group flagged IsLast, the final one in list order, and flags none when
        /// the list is empty. It always raises both add-button visibility notifications, because
        /// those depend on whether the list is empty.
        /// </summary>
        void UpdateLastSubAttributeConfig(AttributeConfigurationsData configData)
        {
            if (configData.SubAttributeConfigurations.Any())
            {
                configData.SubAttributeConfigurations.ForEach(g => g.IsLast = false);
                configData.SubAttributeConfigurations.Last().IsLast = true;
            }

            Notify(() => IsItemAddCategoryConfigButtonVisible);
            Notify(() => IsOccurrenceAddCategoryConfigButtonVisible);
        }

        /// <summary>
        /// Opens the category picker seeded with the group's current categories. The result starts
        /// as those identifiers with WasCompleted false, and only the view model's callback
        /// replaces it. If the callback never runs, the seeded result is returned, and the caller
        /// treats it as cancelled.
        /// </summary>
        CategorySelectionResult PickCategories(AttributeConfigurationsData configurationsData, AttributeConfigurationCategoryGroup group)
        {
            var result = new CategorySelectionResult(group.CategoryIdentifiers, false);

            // The lambda captures the local result, so the assignment made inside the callback is
            // what the method returns.
            Action<CategorySelectionResult> completeCategorySelection = selectionResult => result = selectionResult;

            var categoryProvider = CategoriesProviderFactory.Create(this.data,
                configurationsData.ConfigurationBuilder,
                configurationsData.ExternalAttributeManager,
                Maybe.AThing(group.CategoryConfigurationGroup));

            var viewModel = new AddAttributeConfigurationForCategoryViewModel(completeCategorySelection, categoryProvider);
            DialogServiceBase.CommonDialogService.ShowDialog<MultipleSelectorWindow>(this, viewModel);

            return result;
        }

        /// <summary>
        /// Category picker for a new group. The result starts with null categories and WasCompleted
        /// false, and the provider gets Nothing instead of an existing group.
        /// </summary>
        CategorySelectionResult PickCategories(AttributeConfigurationsData configurationsData)
        {
            var result = new CategorySelectionResult(null, false);

            Action<CategorySelectionResult> completeCategorySelection = selectionResult => result = selectionResult;

            var viewModel = new AddAttributeConfigurationForCategoryViewModel(completeCategorySelection,
               CategoriesProviderFactory.Create(this.data,
               configurationsData.ConfigurationBuilder,
               configurationsData.ExternalAttributeManager,
               Maybe<ICategoryConfigurationGroup>.Nothing));
            DialogServiceBase.CommonDialogService.ShowDialog<MultipleSelectorWindow>(this, viewModel);

            return result;
        }
    }
}
