/*
 * Backs a WPF dialog in a Revit add-in where the user picks, views and edits attribute
 * configurations for rooms, room templates, spaces, space templates, areas, articles, occurrences
 * and mechanical, electrical and piping systems. The constructor builds one
 * AttributeConfigurationsData per kind requested through ShowConfigOptions and leaves the other
 * kinds null; a kind also stays null when the Revit product or the current user's rights exclude
 * it, and the Show*GroupBox properties hide null kinds. Edit commands open the configuration
 * editor window, then refresh the data and restore the group selections the user had made. Article
 * and occurrence data also hold per-category groups, which admins can add, re-categorise or
 * delete. OkCommand sends every selected configuration to the plugin when saving is allowed, then
 * closes.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Desktop.Common.AttributeConfiguration;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM.Persistence;
using Infrastructure.Syntax;
using Languages;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance;
using Torvoza.Galtenix.Revit.Systems.Domain;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration.CategorySelection;
using Torvoza.Galtenix.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DI = Frontend.Infrastructure.DI;
using IAttributeConfigurationEditViewModelFactory = Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration
{
    using IUser = Domain.IUser;
    using Language = Languages.Language;
    /// <summary>
    /// Every configuration kind follows one pattern: a nullable data property, an Edit command
    /// routed to EditConfiguration and a button title. Only articles and occurrences add
    /// category-group commands.
    /// </summary>
    public class AttributeConfigurationSelectionViewModel : ViewModelBase
    {
        /// <summary>
        /// Revit command context. ConfigureContent uses it to build the external attribute managers
        /// and read the product type, and both PickCategories overloads use it to create category
        /// providers.
        /// </summary>
        private readonly IRevitCommandData data;
        /// <summary>
        /// Turns persisted configurations into selectable groups. It is handed to every
        /// AttributeConfigurationsData, and AddSubAttributeConfig uses it to wrap a newly created
        /// configuration.
        /// </summary>
        private readonly IAttributeConfigurationGrouper grouper;
        /// <summary>
        /// Shared with every AttributeConfigurationsData. DeleteAttributeConfig also uses it to
        /// remove the registry selection entries of a deleted group.
        /// </summary>
        private readonly ICategorySelectionRegistryPersister registryPersister;
        /// <summary>
        /// AddSubAttributeConfig uses it to create the new category-bound configuration, passing it
        /// the persister built there.
        /// </summary>
        private readonly Integration.Concepts.Configurations.IAttributeConfigurationFactory attributeConfigurationFactory;
        /// <summary>
        /// Its IsAddonAdmin flag chooses the button text and is the can-execute check of the add,
        /// edit and delete group commands.
        /// </summary>
        private readonly IUser currentUser;
        /// <summary>
        /// Lazy, so the editor view model factory is resolved only when an editor window opens for
        /// the first time.
        /// </summary>
        private readonly Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory;
        /// <summary>
        /// Deleted configurations are removed from this cache right after they are deleted from the
        /// database.
        /// </summary>
        private readonly INotThreadSafeItemCache itemCache;

        /// <summary>
        /// All ten title properties get the same text from SetButtonTitles at the end of the
        /// constructor: the edit label for add-on admins and the view label for everyone else.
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
        /// Each data property stays null unless ConfigureContent created it. Only the constructor
        /// assigns them. A null property hides its group box and is skipped by SaveConfigs.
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
        /// UpdateLastSubAttributeConfig raises its change notification every time the group list
        /// changes.
        /// </summary>
        public bool IsItemAddCategoryConfigButtonVisible
        {
            get
            {
                var result = ArticleAttributeConfigs != null && !ArticleAttributeConfigs.SubAttributeConfigurations.Any();

                return result;
            }
        }

        /// <summary>
        /// Same rule as the article flag, applied to the occurrence data.
        /// </summary>
        public bool IsOccurrenceAddCategoryConfigButtonVisible
        {
            get
            {
                var result = OccurrenceAttributeConfigs != null && !OccurrenceAttributeConfigs.SubAttributeConfigurations.Any();

                return result;
            }
        }

        /// <summary>
        /// Read by SaveAndClose. When it is false, OK closes the dialog without calling
        /// SaveConfigs.
        /// </summary>
        public bool CanSaveSettings { get; set; }
        /// <summary>
        /// Negation of CanSaveSettings, for bindings that need the inverted value.
        /// </summary>
        public bool CanNotSaveSettings => !this.CanSaveSettings;

        /// <summary>
        /// Bound to the OK button and runs SaveAndClose.
        /// </summary>
        public DelegateCommand OkCommand { get; set; }
        /// <summary>
        /// Each of the ten plain Edit commands passes its data property to EditConfiguration. The
        /// property is read when the command runs.
        /// </summary>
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
        /// <summary>
        /// Both take the clicked category group as the command parameter. EditSubConfiguration
        /// ignores a parameter that is not a group.
        /// </summary>
        public DelegateCommand EditSubArticleAttributeConfigsCommand { get; set; }
        public DelegateCommand EditSubOccurrenceAttributeConfigsCommand { get; set; }
        /// <summary>
        /// Group-level commands for articles and occurrences. Each one can execute only while the
        /// injected user is an add-on admin.
        /// </summary>
        public DelegateCommand EditArticleAttributeConfigurationGroupCommand { get; set; }
        public DelegateCommand EditOccurrenceAttributeConfigurationGroupCommand { get; set; }
        public DelegateCommand AddArticleAttributeConfigurationGroupCommand { get; set; }
        public DelegateCommand AddOccurenceAttributeConfigurationGroupCommand { get; set; }
        public DelegateCommand DeleteArticleAttributeConfigurationGroupCommand { get; set; }
        public DelegateCommand DeleteOccurrenceAttributeConfigurationGroupCommand { get; set; }

        public string WindowTitle => Language.GetLang("LANG_ATTRIBUTE_CONFIGURATION_SETTINGS");

        /// <summary>
        /// Rooms and room templates share one group box, so it shows when either of them was
        /// created.
        /// </summary>
        public bool ShowRoomsConfigsGroupBox
        {
            get { return RoomAttributeConfigs != null || StandardRoomAttributeConfigs != null; }
        }

        /// <summary>
        /// Spaces and space templates share one group box; both stay null outside the products that
        /// allow spaces.
        /// </summary>
        public bool ShowSpacesConfigsGroupBox
        {
            get
            {
                return SpaceAttributeConfigs != null || StandardSpaceAttributeConfigs != null;
            }
        }

        /// <summary>
        /// Article data exists only if it was requested and the user's equipment rights passed the
        /// check in ConfigureContent.
        /// </summary>
        public bool ShowArticlesConfigsGroupBox
        {
            get
            {
                return ArticleAttributeConfigs != null;
            }
        }

        /// <summary>
        /// Area data depends only on its flag, not on the product or the user's rights.
        /// </summary>
        public bool ShowAreaConfigsGroupBox
        {
            get { return AreaAttributeConfigs != null; }
        }

        /// <summary>
        /// Occurrence data is gated the same way as article data.
        /// </summary>
        public bool ShowOccurrencesConfigsGroupBox
        {
            get
            {
                return OccurrenceAttributeConfigs != null;
            }
        }

        /// <summary>
        /// One group box serves all three system kinds and shows when any of them was created.
        /// </summary>
        public bool ShowSystemsConfigsGroupBox
        {
            get { return MechanicalSystemAttributeConfigs != null || ElectricalSystemAttributeConfigs != null || PipingSystemAttributeConfigs != null; }
        }

        /// <summary>
        /// Either the edit or the view label, fixed in the constructor from the user's admin flag.
        /// </summary>
        private readonly string buttonTitle;

        /// <summary>
        /// The constructor stores the fields, creates the commands, fills the data properties
        /// through ConfigureContent and then sets the button titles. The command lambdas read the
        /// data properties when they run, not when they are created, so they see the data built
        /// later in the constructor.
        /// </summary>
        public AttributeConfigurationSelectionViewModel(
            IRevitCommandData data,
            ShowConfigOptions options,
            IAttributeConfigurationGrouper grouper, ICategorySelectionRegistryPersister registryPersister,
            Integration.Concepts.Configurations.IAttributeConfigurationFactory attributeConfigurationFactory,
            IUser currentUser,
            Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory,
            INotThreadSafeItemCache itemCache)
        {
            this.data = data;
            this.grouper = grouper;
            this.registryPersister = registryPersister;
            this.attributeConfigurationFactory = attributeConfigurationFactory;
            this.currentUser = currentUser;
            this.configEditorViewModelFactory = configEditorViewModelFactory;
            this.itemCache = itemCache;
            // Chosen once. The titles do not follow later changes to the user's admin flag.
            buttonTitle = currentUser.IsAddonAdmin ? Language.GetLang("LANG_EDIT") : Language.GetLang("LANG_VIEW");

            OkCommand = new DelegateCommand(SaveAndClose);

            EditRoomAttributeConfigsCommand = new DelegateCommand((object o) =>
            {
                EditConfiguration(RoomAttributeConfigs);
            });

            EditStandardRoomAttributeConfigsCommand = new DelegateCommand((object o) =>
            {
                EditConfiguration(StandardRoomAttributeConfigs);
            });

            EditSpaceAttributeConfigsCommand = new DelegateCommand((object o) =>
            {
                EditConfiguration(SpaceAttributeConfigs);
            });

            EditStandardSpaceAttributeConfigsCommand = new DelegateCommand((object o) =>
            {
                EditConfiguration(StandardSpaceAttributeConfigs);
            });

            EditArticleAttributeConfigsCommand = new DelegateCommand((object o) =>
            {
                EditConfiguration(ArticleAttributeConfigs);
            });

            EditAreaAttributeConfigsCommand = new DelegateCommand((object o) =>
            {
                EditConfiguration(AreaAttributeConfigs);
            });

            EditOccurrenceAttributeConfigsCommand = new DelegateCommand((object o) =>
            {
                EditConfiguration(OccurrenceAttributeConfigs);
            });

            EditMechanicalSystemAttributeConfigsCommand = new DelegateCommand((object o) =>
            {
                EditConfiguration(MechanicalSystemAttributeConfigs);
            });

            EditElectricalSystemAttributeConfigsCommand = new DelegateCommand((object o) =>
            {
                EditConfiguration(ElectricalSystemAttributeConfigs);
            });

            EditPipingSystemAttributeConfigsCommand = new DelegateCommand((object o) =>
            {
                EditConfiguration(PipingSystemAttributeConfigs);
            });

            // The command parameter is the clicked group, passed on together with the article
            // parent data.
            EditSubArticleAttributeConfigsCommand = new DelegateCommand((object o) =>
            {
                EditSubConfiguration(o, ArticleAttributeConfigs);
            });

            EditSubOccurrenceAttributeConfigsCommand = new DelegateCommand((object o) =>
            {
                EditSubConfiguration(o, OccurrenceAttributeConfigs);
            });

            // The can-execute check reads IsAddonAdmin from the injected currentUser.
            AddArticleAttributeConfigurationGroupCommand = new DelegateCommand(
                (object o) => AddSubAttributeConfig(ArticleAttributeConfigs),
                (object o) => currentUser.IsAddonAdmin);

            // The parameter is cast directly, so running the command with anything other than an
            // AttributeConfigurationCategoryGroup throws InvalidCastException. The Sub edit
            // commands above use a soft cast and ignore such a parameter.
            EditArticleAttributeConfigurationGroupCommand = new DelegateCommand(
                (object o) => EditSubAttributeConfig(ArticleAttributeConfigs, (AttributeConfigurationCategoryGroup)o),
                CanEditAttributeConfigurationGroup);            

            EditOccurrenceAttributeConfigurationGroupCommand = new DelegateCommand(
                (object o) => EditSubAttributeConfig(OccurrenceAttributeConfigs, (AttributeConfigurationCategoryGroup)o),
                CanEditAttributeConfigurationGroup);

            AddOccurenceAttributeConfigurationGroupCommand = new DelegateCommand(
                (object o) => AddSubAttributeConfig(OccurrenceAttributeConfigs),
                (object o) => currentUser.IsAddonAdmin);

            // The delete commands ask for confirmation before removing the group and its
            // configurations.
            DeleteArticleAttributeConfigurationGroupCommand = new DelegateCommand(
                (object o) => DeleteAttributeConfig(ArticleAttributeConfigs, o),
                (object o) => currentUser.IsAddonAdmin);

            DeleteOccurrenceAttributeConfigurationGroupCommand = new DelegateCommand(
                (object o) => DeleteAttributeConfig(OccurrenceAttributeConfigs, o),
                (object o) => currentUser.IsAddonAdmin);

            // Must run after the fields are assigned, because ConfigureContent reads
            // registryPersister from this instance and needs the Revit data.
            ConfigureContent(data, options, grouper);

            // Runs last. It only copies buttonTitle, which was set earlier in the constructor.
            SetButtonTitles();
        }

        /// <summary>
        /// The parameter is the command argument and is not used.
        /// </summary>
        public void SaveAndClose(object param)
        {
            // Close always runs, so cancelling a save still dismisses the dialog. The dialog
            // result tells OK from a dialog closed another way.
            if (CanSaveSettings)
            {
                // Sends each selected configuration to the plugin. This is skipped entirely when
                // CanSaveSettings is false.
                SaveConfigs();
            }

            DialogResult = true;
            Close();
        }

        /// <returns>Gets the selected configuration. It makes sense only when just one configuration was loaded in the dialogue</returns>
        public Integration.Concepts.Configurations.IAttributeConfigurationPersisted GetOneSelectedConfig()
        {
            // Takes the first non-null data in this order: room, space, area, room template, space
            // template, occurrence. Article and system data are never consulted. When only one
            // kind is loaded, the order makes no difference.
            var configType = RoomAttributeConfigs ?? SpaceAttributeConfigs ?? AreaAttributeConfigs ??
                              StandardRoomAttributeConfigs ?? StandardSpaceAttributeConfigs ?? OccurrenceAttributeConfigs;

            // Null when nothing is selected in the chosen data.
            return configType.SelectedConfiguration == null ? null : configType.SelectedConfiguration.Configuration;
        }

        /// <summary>
        /// Maps a single ShowConfigOptions value to its data property, which may still be null if
        /// ConfigureContent skipped that kind. A value without a case, such as ShowSystemsConfigs
        /// or a combination of flags, reaches default and throws ApplicationException.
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

        /// <summary>
        /// All ten buttons get the same title; no kind gets a different one.
        /// </summary>
        private void SetButtonTitles()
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
        /// Shared can-execute check for the two group edit commands. The parameter is ignored.
        /// </summary>
        private bool CanEditAttributeConfigurationGroup(object o) => this.currentUser.IsAddonAdmin;

        /// <summary>
        /// Snapshots each group's selected configuration as a map from group Label to configuration
        /// Id, so the choice can survive Refresh. Groups with no selection or no configuration are
        /// left out. A null or empty group list gives an empty map. Two groups with the same Label
        /// make Dictionary.Add throw ArgumentException.
        /// </summary>
        private static Dictionary<string, int> SaveSubAttributeConfigurationSelection(AttributeConfigurationsData configData)
        {
            var selection = new Dictionary<string, int>();
            bool hasSubConfigs = configData.SubAttributeConfigurations != null && configData.SubAttributeConfigurations.Any();
            if(hasSubConfigs)
            {
                configData.SubAttributeConfigurations
                          .Where(sac => sac.CurrentSelectionOption != null && sac.CurrentSelectionOption.Configuration != null )
                          .ForEach(s => selection.Add(s.Label, s.CurrentSelectionOption.Configuration.Id));
            }

            return selection;
        }

        /// <summary>
        /// Reapplies a snapshot after Refresh by matching the group Label first and then the
        /// option's configuration Id. Every group's selection is overwritten, including groups
        /// whose label is not in the snapshot.
        /// </summary>
        private static void RestoreSubAttributeConfigurationSelection(AttributeConfigurationsData configData, Dictionary<string, int> selection)
        {
            bool hasSubConfigs = configData.SubAttributeConfigurations != null && configData.SubAttributeConfigurations.Any();

            if (hasSubConfigs)
            {
                configData.SubAttributeConfigurations.ForEach(s =>
                {
                    // A missing label gives the default entry, whose Value is 0. Example: with
                    // snapshot {"Doors": 12}, group "Doors" gets the option with Id 12, while
                    // group "Walls" gets the option with Id 0, or null when no option has that Id.
                    var relevantEntry = selection.FirstOrDefault(sel => sel.Key.Equals(s.Label));
                    s.CurrentSelectionOption = s.Options.Where(o => o.Configuration != null).FirstOrDefault(
                                                                   o => o.Configuration.Id.Equals(relevantEntry.Value));
                });
            }
        }

        /// <summary>
        /// Builds one AttributeConfigurationsData per requested kind. Each one combines a
        /// kind-specific builder, an external attribute manager over the Revit document, a
        /// definition manager, a localised editor title, the grouper and the registry persister.
        /// Kinds that were not requested, are not available in the product or are not allowed by
        /// the user's rights stay null.
        /// </summary>
        private void ConfigureContent(IRevitCommandData data, ShowConfigOptions options, IAttributeConfigurationGrouper grouper)
        {
            if (options.HasFlag(ShowConfigOptions.ShowRoomAttributeConfigs) ||
                options.HasFlag(ShowConfigOptions.ShowStandardRoomAttributeConfigs))
            {
                // Created once, only when rooms or room templates are requested, and shared by
                // both data objects.
                var externalAttributeManager = Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room
                                                     .RevitExternalRoomAttributeManager.Create(data);

                if (options.HasFlag(ShowConfigOptions.ShowRoomAttributeConfigs))
                {
                    RoomAttributeConfigs = new AttributeConfigurationsData(
                        RoomAttributeConfigurationBuilder.GetBuilderWrite(), externalAttributeManager,
                        new RoomConfigurationAttributeDefinitionManager(),
                        Language.GetLang("LANG_ROOM_ATTRIBUTE_CONFIGURATION_EDITOR"), grouper, this.registryPersister);
                }

                if (options.HasFlag(ShowConfigOptions.ShowStandardRoomAttributeConfigs))
                {
                    // Room templates have their own builder and definition manager but share the
                    // room external manager.
                    StandardRoomAttributeConfigs = new AttributeConfigurationsData(
                        StandardRoomAttributeConfigurationBuilder.GetBuilderWrite(), externalAttributeManager,
                        new RoomTemplateConfigurationAttributeDefinitionManager(),
                        Language.GetLang("LANG_ROOM_TEMPLATE_ATTRIBUTE_CONFIGURATION_EDITOR"), grouper, this.registryPersister);
                }
            }

            if (options.HasFlag(ShowConfigOptions.ShowAreaAttributeConfigs))
            {
                // Area data uses the room-level definition manager. It is not limited by product
                // or by user rights.
                var areaExternalAttributeManager =
                    Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Area.RevitExternalAreaAttributeManager.Create(
                        data);
                AreaAttributeConfigs = new AttributeConfigurationsData(
                    AreaRoomLevelAttributeConfigurationBuilder.GetBuilderWrite(), areaExternalAttributeManager,
                    new RoomLevelConfigurationAttributeDefinitionManager(),
                    Language.GetLang("LANG_AREA_CONFIGURATION_EDITOR"), grouper, this.registryPersister);
            }

            // Spaces exist only in the Revit, MEP and Structure products; in other products the
            // space flags are ignored and both space properties stay null.
            if (data.Document.Application.Product == ProductType.Revit ||
                data.Document.Application.Product == ProductType.MEP ||
                data.Document.Application.Product == ProductType.Structure)
            {
                // the space options are activated for Revit, MEP or Structure
                if (options.HasFlag(ShowConfigOptions.ShowSpaceAttributeConfigs) ||
                    options.HasFlag(ShowConfigOptions.ShowStandardSpaceAttributeConfigs))
                {
                    // Shared by space and space template data, in the same way as the room manager
                    // above.
                    var spaceExternalAttributeManager = Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Space
                                                                .RevitExternalSpaceAttributeManager.Create(data);

                    if (options.HasFlag(ShowConfigOptions.ShowSpaceAttributeConfigs))
                    {
                        // Spaces reuse the room definition manager, and space templates reuse the
                        // room-template definition manager.
                        SpaceAttributeConfigs = new AttributeConfigurationsData(
                            SpaceAttributeConfigurationBuilder.GetBuilderWrite(),
                            spaceExternalAttributeManager, new RoomConfigurationAttributeDefinitionManager(),
                            Language.GetLang("LANG_MEP_SPACE_ATTRIBUTE_CONFIGURATION_EDITOR"), grouper, this.registryPersister);
                    }

                    if (options.HasFlag(ShowConfigOptions.ShowStandardSpaceAttributeConfigs))
                    {
                        StandardSpaceAttributeConfigs = new AttributeConfigurationsData(
                            SpaceStandardRoomAttributeConfigurationBuilder.GetBuilderWrite(),
                            spaceExternalAttributeManager, new RoomTemplateConfigurationAttributeDefinitionManager(),
                            Language.GetLang("LANG_MEP_SPACE_TEMPLATE_ATTRIBUTE_CONFIGURATION_EDITOR"), grouper, this.registryPersister);
                    }
                }
            }

            // Articles load only when they are requested and the EquipmentRights of
            // ProjectBase.CurrentInstance.CurrentUser compare less than or equal to
            // PermissionLevel.Read. The injected currentUser is not consulted here.
            if (options.HasFlag(ShowConfigOptions.ShowArticleAttributeConfigs) &&
                ProjectBase.CurrentInstance.CurrentUser.EquipmentRights <= Domain.PermissionLevel.Read)
            {
                // Default categories are read from the document and seed the article attribute
                // manager. The occurrence branch below reads them again on its own.
                var defaultCategories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);
                var externalArticleAttributeManager =
                    new RevitExternalArticleAttributeManager(data, defaultCategories.ToList());
                ArticleAttributeConfigs = new AttributeConfigurationsData(
                    ArticleAttributeConfigurationBuilder.GetBuilderWrite(), externalArticleAttributeManager,
                    new ArticleConfigurationAttributeDefinitionManager(),
                    Language.GetLang("LANG_ITEM_ATTRIBUTE_CONFIGURATION_EDITOR"), grouper, this.registryPersister);
                // Sets IsLast on the last article group and refreshes the add-button visibility
                // flags.
                UpdateLastSubAttributeConfig(ArticleAttributeConfigs);
            }

            if (options.HasFlag(ShowConfigOptions.ShowOccurrenceAttributeConfigs) &&
                ProjectBase.CurrentInstance.CurrentUser.EquipmentRights <= Domain.PermissionLevel.Read)
            {
                var defaultCategories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);
                var externalInstanceAttributeManager =
                    new RevitExternalInstanceAttributeManager(data, defaultCategories.ToList());
                OccurrenceAttributeConfigs = new AttributeConfigurationsData(
                    OccurrenceAttributeConfigurationBuilder.GetBuilderWrite(),
                    externalInstanceAttributeManager, new OccurrenceConfigurationAttributeDefinitionManager(),
                    Language.GetLang("LANG_OCCURRENCE_DATA_ATTRIBUTE_CONFIGURATION_EDITOR"), grouper, this.registryPersister);
                // Same marking for the occurrence groups.
                UpdateLastSubAttributeConfig(OccurrenceAttributeConfigs);
            }

            if (data.Document.Application.Product == ProductType.Revit ||
                data.Document.Application.Product == ProductType.MEP ||
                data.Document.Application.Product == ProductType.Structure)
            {
                // the option to show Systems is activated for Revit, MEP or Structure

                if (ProjectBase.CurrentInstance.CurrentUser.SystemRights <= Domain.PermissionLevel.Read &&
                    ((int)options & (int)ShowConfigOptions.ShowSystemsConfigs) > 0)
                {
                    // The bitwise test above passes when options share at least one bit with
                    // ShowSystemsConfigs, whereas HasFlag would need all of its bits; each system
                    // kind is then checked on its own. One definition manager instance is shared
                    // by every system builder and every system data object.
                    var systemConfigurationAttributeDefinitionManager =
                        new SystemConfigurationAttributeDefinitionManager();

                    if (options.HasFlag(ShowConfigOptions.ShowMechanicalSystemConfigs))
                    {
                        // The builder receives the same definition manager that is passed to the
                        // data object.
                        MechanicalSystemAttributeConfigs = new AttributeConfigurationsData(
                            MechanicalSystemConfigurationBuilder
                                .GetBuilderWrite(systemConfigurationAttributeDefinitionManager),
                            new MechanicalSystemExternalAttributeManager(data),
                            systemConfigurationAttributeDefinitionManager,
                            Language.GetLang("LANG_MECHANICAL_SYSTEMS_CONFIGURATION_EDITOR"), grouper, this.registryPersister);
                    }

                    // The electrical branch follows the mechanical pattern with its own external
                    // manager.
                    if (options.HasFlag(ShowConfigOptions.ShowElectricalSystemConfigs))
                    {
                        ElectricalSystemAttributeConfigs = new AttributeConfigurationsData(
                            ElectricalSystemConfigurationBuilder
                                .GetBuilderWrite(systemConfigurationAttributeDefinitionManager),
                            new ElectricalSystemExternalAttributeManager(data),
                            systemConfigurationAttributeDefinitionManager,
                            Language.GetLang("LANG_ELECTRICAL_SYSTEMS_CONFIGURATION_EDITOR"), grouper, this.registryPersister);
                    }

                    // The piping branch follows the same pattern.
                    if (options.HasFlag(ShowConfigOptions.ShowPipingSystemConfigs))
                    {
                        PipingSystemAttributeConfigs = new AttributeConfigurationsData(
                            PipingSystemConfigurationBuilder
                                .GetBuilderWrite(systemConfigurationAttributeDefinitionManager),
                            new PipingSystemExternalAttributeManager(data),
                            systemConfigurationAttributeDefinitionManager,
                            Language.GetLang("LANG_PIPING_SYSTEMS_CONFIGURATION_EDITOR"), grouper, this.registryPersister);
                    }
                }
            }
        }

        /// <summary>
        /// For each data object with a selection, SaveLastUsed runs first, then the plugin's
        /// current configuration for that kind is set. Null data or no selection skips that kind,
        /// and the plugin's current configuration for it is not touched.
        /// </summary>
        private void SaveConfigs()
        {
            if (RoomAttributeConfigs?.SelectedConfiguration != null)
            {
                RoomAttributeConfigs.SaveLastUsed();
                // The plugin setter receives the persisted configuration held by the selected
                // entry, not the entry itself.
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
                // Space template data goes to the plugin's space standard-room setter.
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
        /// Opens the editor for one category group of articles or occurrences. The editor is
        /// offered only that group's configurations and preselects the group's current one. It also
        /// receives the Galtenix and external definitions used by the parent's selected
        /// configuration. After the dialog, the parent data is refreshed and every group's
        /// selection is restored by label.
        /// </summary>
        private void EditSubConfiguration(object sender, AttributeConfigurationsData configurationsData)
        {
            var group = sender as AttributeConfigurationCategoryGroup;
            if (group == null)
            {
                return;
            }

            // From the set of available options select the one that matches the currently carried CurrentSelectionOption
            var selectedConfigName = string.Empty;
            // Example: with no current selection and a first option whose configuration is named
            // "A", the name is "A". With no options at all, it stays empty.
            if (group.CurrentSelectionOption != null && group.CurrentSelectionOption.Configuration != null)
            {
                selectedConfigName = group.CurrentSelectionOption.Configuration.Name;
            }
            else if (group.Options.Any() && group.Options.First().Configuration != null)
            {
                selectedConfigName = group.Options.First().Configuration.Name;
            }

            // Both definition lists are empty when the parent data has no selected configuration.
            var galtenixAttributes = configurationsData.SelectedConfiguration != null
                                       ? ExcludedSyncAttributeDefinitions(
                                           configurationsData.SelectedConfiguration.Configuration)
                                       : Enumerable.Empty<Infrastructure.ORM.IAttributeDefinition>();

            var revitAttributes = configurationsData.SelectedConfiguration != null
                                      ? ExcludedExternalAttributeDefinitions(
                                          configurationsData.SelectedConfiguration.Configuration)
                                      : Enumerable.Empty<Integration.Concepts.IExternalAttributeDefinition>();

            // The group's configurations are narrowed to the concrete AttributeConfiguration type
            // the editor factory takes; other implementations are dropped.
            var availableConfigs = group.CategoryConfigurationGroup.AllConfigurations
                                        .OfType<Integration.Concepts.Configurations.AttributeConfiguration>();

            // Unlike the other two editor calls, this one also passes the two definition lists.
            var viewModel = configEditorViewModelFactory.Value.Create(availableConfigs, selectedConfigName, configurationsData.ConfigurationBuilder,
                                                            configurationsData.ExternalAttributeManager, configurationsData.GaltenixAttributeManager,
                                                            configurationsData.ConfigurationEditorWindowTitle, true,
                                                            Language.GetLang("LANG_REVIT_PARAMETER"),
                                                            new CreateNewRevitParameter(configurationsData.GaltenixAttributeManager,
                                                                                        configurationsData.ExternalAttributeManager),
                                                             galtenixAttributes, revitAttributes);

            // Collect a dictionary of <attributeconfiggroup.Label, selectedConfiguration.Id> before syncing
            var previousSelectedConfigNames = SaveSubAttributeConfigurationSelection(configurationsData);

            // Show a dialogue offering the same configurations available in the PlugIn-configuration dialogue
            DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this, viewModel);
            // Reapplies the snapshot taken before the dialog, so the user's group choices survive
            // Refresh.
            configurationsData.Refresh();
            // Reselect former configs
            RestoreSubAttributeConfigurationSelection(configurationsData, previousSelectedConfigNames);

            // Only the article and occurrence properties are re-notified, because category groups
            // exist only for those two kinds.
            UpdateLastSubAttributeConfig(configurationsData);
            OnPropertyChanged(nameof(ArticleAttributeConfigs));
            OnPropertyChanged(nameof(OccurrenceAttributeConfigs));
        }

        /// <summary>
        /// Collects the Galtenix definition of each element of the given configuration into a new
        /// list, skipping elements that have none.
        /// </summary>
        private IEnumerable<Infrastructure.ORM.IAttributeDefinition> ExcludedSyncAttributeDefinitions(Integration.Concepts.Configurations.IAttributeConfigurationPersisted fromConfiguration)
        {
            var galtenixAttributeDefinitions = new List<Infrastructure.ORM.IAttributeDefinition>();

            fromConfiguration.Elements
                             .Where(element => element.GaltenixAttributeDefinition != null)
                             .ForEach(element => galtenixAttributeDefinitions.Add(element.GaltenixAttributeDefinition));

            return new List<Infrastructure.ORM.IAttributeDefinition>(galtenixAttributeDefinitions);
        }

        /// <summary>
        /// Same as the method above, for the elements' external definitions.
        /// </summary>
        private IEnumerable<Integration.Concepts.IExternalAttributeDefinition> ExcludedExternalAttributeDefinitions(Integration.Concepts.Configurations.IAttributeConfigurationPersisted fromConfiguration)
        {
            var externalAttributeDefinitions = new List<Integration.Concepts.IExternalAttributeDefinition>();

            fromConfiguration.Elements
                             .Where(element => element.ExternalAttributeDefinition != null)
                             .ForEach(
                                 element => externalAttributeDefinitions.Add(element.ExternalAttributeDefinition));

            return new List<Integration.Concepts.IExternalAttributeDefinition>(externalAttributeDefinitions);
        }

        /// <summary>
        /// Opens the editor for a whole kind. Afterwards it refreshes the data, restores the group
        /// selections and reselects by name the configuration that was selected in the editor.
        /// </summary>
        private void EditConfiguration(AttributeConfigurationsData configData)
        {
            // Configurations with HasApplicableToLimitation are left out of the editor's list.
            var availableConfigs = configData.ConfigurationBuilder.AllConfigurations(configData.ExternalAttributeManager).Where(c => !c.HasApplicableToLimitation)
                                             .OfType<Integration.Concepts.Configurations.AttributeConfiguration>();

            // An empty name means nothing was selected.
            var selectedConfigName = configData.SelectedConfiguration != null
                                         ? configData.SelectedConfiguration.Configuration.Name
                                         : string.Empty;
            var viewModel = configEditorViewModelFactory.Value.Create(availableConfigs, selectedConfigName, configData.ConfigurationBuilder, configData.ExternalAttributeManager,
                                                                      configData.GaltenixAttributeManager, configData.ConfigurationEditorWindowTitle,
                                                                      true, Language.GetLang("LANG_REVIT_PARAMETER"),
                                                                      new CreateNewRevitParameter(configData.GaltenixAttributeManager,
                                                                                                  configData.ExternalAttributeManager));

            // Show a dialogue offering the same configurations available in the PlugIn-configuration dialogue
            DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this, viewModel);

            // Collect a dictionary of <attributeconfiggroup.Label, selectedConfiguration.Id> before syncing
            var previousSelectedConfigNames = SaveSubAttributeConfigurationSelection(configData);

            // Here the snapshot is taken after the editor closes but before Refresh, so it records
            // the selections as they stand once the editor is done.
            configData.Refresh();

            // Restore selections
            RestoreSubAttributeConfigurationSelection(configData, previousSelectedConfigNames);

            // select the configuration selected in the configuration dialog
            var selectedConfiguration = configData.AvailableConfigurations.FirstOrDefault(
                c => c.IsSelectable && c.Configuration.Name == viewModel.SelectedAttributeConfiguration.Name);

            // The match is by Name among selectable entries only. If none matches,
            // SelectedConfiguration keeps whatever value Refresh left.
            if (selectedConfiguration != null)
            {
                configData.SelectedConfiguration = selectedConfiguration;
            }

            UpdateLastSubAttributeConfig(configData);
            // All ten data properties are re-notified, because this method serves every kind.
            OnPropertyChanged(nameof(RoomAttributeConfigs));
            OnPropertyChanged(nameof(AreaAttributeConfigs));
            OnPropertyChanged(nameof(StandardRoomAttributeConfigs));
            OnPropertyChanged(nameof(SpaceAttributeConfigs));
            OnPropertyChanged(nameof(StandardSpaceAttributeConfigs));
            OnPropertyChanged(nameof(ArticleAttributeConfigs));
            OnPropertyChanged(nameof(OccurrenceAttributeConfigs));
            OnPropertyChanged(nameof(MechanicalSystemAttributeConfigs));
            OnPropertyChanged(nameof(ElectricalSystemAttributeConfigs));
            OnPropertyChanged(nameof(PipingSystemAttributeConfigs));

            // The plugin's ClearConfigurations runs after every edit of a whole kind.
            // EditSubConfiguration does not call it.
            GaltenixRevitPlugin.Plugin.ClearConfigurations();
        }

        /// <summary>
        /// Asks for confirmation, naming the group label. On Yes it removes the group from the
        /// parent list and fixes IsLast, deletes the group's registry selection entries, then
        /// deletes each option's configuration from the database and the item cache. Any answer
        /// other than Yes leaves everything unchanged.
        /// </summary>
        private void DeleteAttributeConfig(AttributeConfigurationsData parentConfigData, object sender)
        {
            // Direct cast: sender must be a category group, otherwise InvalidCastException is
            // thrown before any prompt appears.
            var group = (AttributeConfigurationCategoryGroup)sender;
            var result = DialogServiceBase.CommonDialogService.ShowMessageBox(this, string.Format(Language.GetLang("LANG_ARE_YOU_SURE_YOU_WANT_TO_DELETE_EVERY_ATTRIBUTE_IN_GROUP"), group.Label), Language.GetLang("LANG_CONFIRM_DELETE_PLAIN"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

            if (result == MessageBoxResult.Yes)
            {
                parentConfigData.SubAttributeConfigurations.Remove(group);
                UpdateLastSubAttributeConfig(parentConfigData);
                registryPersister.DeleteSelectionEntriesFromRegistry(group.CategoryConfigurationGroup);
                group.Options.Where(o => o.Configuration != null)
                     .ForEach(o =>
                         {
                             // A new persister is created for each configuration. Options without
                             // a configuration were filtered out above.
                             var persister = new DbItemPersister<Integration.Concepts.Configurations.AttributeConfiguration>();
                             persister.Delete((Integration.Concepts.Configurations.AttributeConfiguration)o.Configuration);
                             // Cleared right after the database delete, so itemCache no longer
                             // holds the deleted configuration.
                             itemCache.ClearItem((Integration.Concepts.Configurations.AttributeConfiguration)o.Configuration);
                         });

                // The group list changed, so both group-bearing properties are re-notified.
                this.Notify(() => ArticleAttributeConfigs);
                this.Notify(() => OccurrenceAttributeConfigs);
            }
        }

        /// <summary>
        /// Changes a group's categories. The picker opens with the group's current categories.
        /// Cancelling returns without changes. An empty pick shows a message and also keeps the old
        /// categories. Any other pick replaces CategoryIdentifiers with the picked IDs.
        /// </summary>
        private void EditSubAttributeConfig(AttributeConfigurationsData parentConfigData, AttributeConfigurationCategoryGroup group)
        {
            var selectionResult = PickCategories(parentConfigData, group);
            if(!selectionResult.WasCompleted)
            {
                return;
            }

            // result had been added as empty set and user clicked OK
            // there isn't anything to do then
            if (!selectionResult.CategoryIds.Any())
            {
                DialogServiceBase.CommonDialogService.ShowMessageBox(this, Language.GetLang("LANG_YOU_WILL_HAVE_TO_PICK_AT_LEAST_ONE_CATEGORY"),
                    Language.GetLang("LANG_ERROR"),
                    MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            group.CategoryIdentifiers = selectionResult.CategoryIds;
        }

        /// <summary>
        /// Creates a new category-bound configuration. It picks categories, creates the
        /// configuration through the factory with a persister built from the DI item persister
        /// factory and the project cache, and opens it in the editor. It then wraps it in a group,
        /// preselects the group's first option that has a configuration and appends the group.
        /// Cancelling the picker creates nothing.
        /// </summary>
        private void AddSubAttributeConfig(AttributeConfigurationsData parentConfigData)
        {
            var result = this.PickCategories(parentConfigData);

            if (!result.WasCompleted)
            {
                return;
            }

            var persister = new Integration.Concepts.Configurations.AttributeConfigurationPersister(DI.Container.Instance.Get<IDbItemPersisterFactory>(), ProjectBase.CurrentInstance.Cache);
            var newConfig = attributeConfigurationFactory.CreateSaveAttributeConfiguration(result.CategoryIds, parentConfigData.ConfigurationBuilder, parentConfigData.GaltenixAttributeManager, persister);

            EditConfiguration(newConfig, parentConfigData);  // user can apply changes, can cancel/discard changes (to new config)

            // The grouper gets a one-item list. First throws InvalidOperationException if no group
            // comes back.
            var groups = this.grouper.CreateGroups(new List<Integration.Concepts.Configurations.IAttributeConfigurationPersisted> { newConfig });

            var selectboxAndVisibilityReady = groups.First();

            selectboxAndVisibilityReady.CurrentSelectionOption = selectboxAndVisibilityReady.Options.FirstOrDefault(
                o => o.Configuration != null);

            // The group is appended at the end, so UpdateLastSubAttributeConfig moves IsLast onto
            // this new group.
            parentConfigData.SubAttributeConfigurations.Add(selectboxAndVisibilityReady);
            UpdateLastSubAttributeConfig(parentConfigData);

            this.Notify(() => ArticleAttributeConfigs);
            this.Notify(() => OccurrenceAttributeConfigs);
        }

        /// <summary>
        /// Editor limited to a single configuration, with that configuration preselected by name.
        /// The cast requires config to be an AttributeConfiguration, otherwise it throws
        /// InvalidCastException.
        /// </summary>
        private void EditConfiguration(Integration.Concepts.Configurations.IAttributeConfigurationPersisted config, AttributeConfigurationsData parentConfigurationsData)
        {
            var configList = new List<Integration.Concepts.Configurations.AttributeConfiguration> { (Integration.Concepts.Configurations.AttributeConfiguration)config };

            var viewModel = configEditorViewModelFactory.Value.Create(configList, config.Name, parentConfigurationsData.ConfigurationBuilder,
                                                            parentConfigurationsData.ExternalAttributeManager, parentConfigurationsData.GaltenixAttributeManager,
                                                            parentConfigurationsData.ConfigurationEditorWindowTitle,
                                                            true, Language.GetLang("LANG_REVIT_PARAMETER"),
                                                            new CreateNewRevitParameter(parentConfigurationsData.GaltenixAttributeManager,
                                                                                        parentConfigurationsData.ExternalAttributeManager));

            DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this, viewModel);
        }

        /// <summary>
        /// Example: for groups A, B and C, all three are set to false and then C is set to true.
        /// With no groups nothing is marked, but both visibility notifications still fire, so the
        /// add buttons reappear after the last group is deleted.
        /// </summary>
        private void UpdateLastSubAttributeConfig(AttributeConfigurationsData configData)
        {
            if (configData.SubAttributeConfigurations.Any())
            {
                configData.SubAttributeConfigurations.ForEach(g => g.IsLast = false);
                configData.SubAttributeConfigurations.Last().IsLast = true;
            }

            this.Notify(() => this.IsItemAddCategoryConfigButtonVisible);
            this.Notify(() => this.IsOccurrenceAddCategoryConfigButtonVisible);
        }

        /// <summary>
        /// Shows the category picker for an existing group. The result starts as the group's
        /// current IDs with WasCompleted false, so if the view model never calls setResult, the
        /// pick counts as cancelled. The callback replaces the result, which is read after
        /// ShowDialog returns.
        /// </summary>
        private CategorySelectionResult PickCategories(AttributeConfigurationsData configurationsData, AttributeConfigurationCategoryGroup group)
        {
            var selectionResult = new CategorySelectionResult(group.CategoryIdentifiers, false);

            var setResult = new Action<CategorySelectionResult>((result) =>
                {
                    selectionResult = result;
                });
            // Wrapping the group in Maybe.AThing gives the provider the existing group's
            // configuration group.
            var categoriesProvider = CategoriesProviderFactory.Create(data, configurationsData.ConfigurationBuilder, configurationsData.ExternalAttributeManager, Maybe.AThing(group.CategoryConfigurationGroup));
            var viewModel = new AddAttributeConfigurationForCategoryViewModel(setResult, categoriesProvider);

            DialogServiceBase.CommonDialogService.ShowDialog<MultipleSelectorWindow>(this, viewModel);

            return selectionResult;
        }

        /// <summary>
        /// Same flow for a new group: the result starts with null IDs, and Maybe Nothing replaces
        /// the group, so the provider works without an existing group.
        /// </summary>
        private CategorySelectionResult PickCategories(AttributeConfigurationsData configurationsData)
        {
            var selectionResult = new CategorySelectionResult(null, false);

            var setResult = new Action<CategorySelectionResult>((result) =>
                {
                    selectionResult = result;
                });

            var viewModel = new AddAttributeConfigurationForCategoryViewModel(setResult, CategoriesProviderFactory.Create(data, configurationsData.ConfigurationBuilder, configurationsData.ExternalAttributeManager, Maybe<ICategoryConfigurationGroup>.Nothing));

            DialogServiceBase.CommonDialogService.ShowDialog<MultipleSelectorWindow>(this, viewModel);

            return selectionResult;
        }
    }
}
