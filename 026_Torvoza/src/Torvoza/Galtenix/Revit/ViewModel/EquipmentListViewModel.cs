/*
 * Drives a list of Revit equipment rows, each pairing model instances of a type with a galteNix
 * article and its planned occurrences, and turns user commands into work on the Revit document.
 * Most commands queue a one-time task through GaltenixRevitPlugin and get the active document
 * inside it. The sync commands pick a set of SyncOccurrencesModes flags, and SyncEquipment runs
 * SyncEquipmentInTransaction inside a Revit transaction. That method groups rows into room and
 * article containers, asks for confirmation, creates shared parameters, runs SyncInstancesMethod
 * and then refreshes the list. The instance configuration, the optional single-sync selection and
 * the cached list of instance configurations are shared by the sync, the matcher and the
 * configuration merge.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AddIns;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.Registry;
using Desktop.Common.Files;
using Domain;
using Domain.Services.Files;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.FileServices;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Article = Domain.Article;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Revit.ArticleSync;
using Torvoza.Galtenix.Revit.ComponentLinking.Services;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance;
using Torvoza.Galtenix.Revit.Classes.CategoryConfiguration;
using Torvoza.Galtenix.Revit.FamilyManagment;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.Wrappers;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.ViewModel;
using Torvoza.Galtenix.Revit.Views;
using AbstractRoom = Domain.AbstractRoom;
using ArticleFile = Domain.ArticleFile;
using ArticleLevel = Domain.ArticleLevel;
using Document = Autodesk.Revit.DB.Document;
using ElementType = Autodesk.Revit.DB.ElementType;
using SyncOptions = Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncOptions;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// Super class of all lists of Revit equipment
    /// </summary>
    public abstract class EquipmentListViewModel<TRowViewModel> : Torvoza.Galtenix.ViewModel.EquipmentListViewModel,
        Frontend.Infrastructure.FileServices.IFileProgress, ITaskOwner
        where TRowViewModel : EquipmentViewModelBase, IEquipmentViewModel<TRowViewModel>
    {
        private readonly IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider;
        private readonly IOccurrenceCategoryAttributeConfigurationProvider categoryAttributeConfigurationProvider;
        private readonly IOccurrenceAttributeConfigurationRepository occurrenceAttributeConfigurationRepository;
        /// <summary>
        /// Factory for the occurrence lookup service. SyncEquipmentInTransaction calls it with the
        /// merged all-categories configuration and the base class's LoadOccurrencesFilter, and the
        /// constructor also hands it to the base class.
        /// </summary>
        private readonly Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageAnyOccurrence> getOccurrenceServiceProvider;
        /// <summary>
        /// Factory for the storage that saves planned occurrences in the model. Its result goes
        /// both to SyncInstancesMethod and to SyncOccurrencesHelper, so both write through the same
        /// store.
        /// </summary>
        private readonly Func<IAttributeConfiguration, IPlannedOccurrenceStorageInModel> getOccurrenceServiceProviderInModel;
        /// <summary>
        /// Builds the syncer from the merged-configuration selector and the UpdateGaltenix flag of
        /// the sync options, which sets the direction in which values are written.
        /// </summary>
        private readonly Func<ICanGetMergedCondigurationForCategory, bool, IAddonOccurrenceSyncer<RevitInstance>> getOccurrenceSyncer;
        private readonly Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationEntryColumnBuilderFactory;
        private readonly Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory;
        private readonly Frontend.Infrastructure.IInjectionFactory<IColumnBuilder> externalOnlyColumnBuilderFactory;
        private readonly Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory;
        private readonly Lazy<ICategorySelectionRegistryPersister> categorySelectionRegistryPersister;
        private readonly Lazy<IAttributeConfigurationFactory> attributeConfigurationFactory;
        /// <summary>
        /// Builds the matcher that pairs Revit instances with planned occurrences.
        /// GetMatchedInstances passes the current SplitBySystemMembership value as its third
        /// argument.
        /// </summary>
        private readonly Func<IAttributeConfigurationExtended, ICanGetMergedCondigurationForCategory, bool, ICanMatchOccurrences<RevitInstance>> buildOccurrenceMatcher;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private readonly IListExporter listExporter;
        /// <summary>
        /// The nullable option flags below stay null until their getter first reads the registry.
        /// The value is then cached, and each setter writes to both the field and the registry.
        /// </summary>
        private bool? lookForFamiliesInLinkedModels;
        private bool? showInModelOnSelection;
        private bool? hideNestedFamilies;
        private bool? splitOnDataSync;
        private bool? splitBySystemMembership;
        private bool? solveAmbiguityOnDataSync;
        /// <summary>
        /// Total byte count from the last SetProgressRange call. ProgressChanged shows it as the
        /// "of" part of the progress text; it is 0 until a range is set.
        /// </summary>
        private int progressRange;
        /// <summary>
        /// The four command fields are filled lazily by their property getters, so each property
        /// returns the same command instance every time it is read.
        /// </summary>
        private DelegateCommand syncAllDataCommand;
        private DelegateCommand selectInstanceAttributeConfigurationCommand;
        private DelegateCommand updateGaltenixCommand;
        private DelegateCommand updateAllModelCommand;
        /// <summary>
        /// Stays null until the instance configuration dialog returns a selection. While null,
        /// GetConfigurationToUse falls back to the last used or default base configuration, and
        /// BuildMergedConfigurationSelector passes an empty Maybe.
        /// </summary>
        private SingleSyncAttributeConfigurationSelection singleSyncSyncAttributeConfigurationSelection;

        /// <summary>
        /// Stops the list's running and queued one-time tasks (disabled while it clears).
        /// </summary>
        public DelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// Instances of this class must decide which configuration will be used for the sync. Hint: We recommend an inheritance from "AttributeConfigurationCategoryGrouper".
        /// </summary>
        private readonly IAttributeConfigurationGrouper grouper;
        /// <summary>
        /// Resolved only when GetFamilyFileManager builds a DbFamilyFileManager.
        /// </summary>
        private readonly Lazy<IFilePersisterServiceFactory> filePersisterServiceFactory;
        /// <summary>
        /// Each of these injection factories is asked for a fresh object per use: the merged
        /// provider and group factory in LinkArticle and GetConfigurationToUse, and the category
        /// cache in LinkArticle.
        /// </summary>
        private readonly Frontend.Infrastructure.IInjectionFactory<IItemCategoryAttributeConfigurationProvider> mergedConfigProvider;
        private readonly Frontend.Infrastructure.IInjectionFactory<ICategoryConfigurationGroupFactory> categoryConfigurationGroupFactory;
        private readonly Frontend.Infrastructure.IInjectionFactory<IDocumentCategoryCache> categoryCache;
        private readonly Frontend.WPF.Services.IMessageBoxService messageBoxService;
        private readonly Infrastructure.Preferences.IUserPreferenceService userPreferenceService;
        private readonly IDbItemBuilderFactory itemMapperBuilderFactory;

        /// <summary>
        /// Instance configurations loaded by GetAllInstanceConfigs on first use and reused
        /// afterwards. Only that method assigns it, so the list is loaded once per view model.
        /// </summary>
        private IEnumerable<IAttributeConfigurationPersisted> allInstanceConfigs;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="data">Revit context.</param>
        /// <param name="articleAttributeConfiguration">Configuration that should be used for the article sync.</param>
        protected EquipmentListViewModel(IRevitCommandData data, IAttributeConfigurationExtended articleAttributeConfiguration, IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider, IOccurrenceCategoryAttributeConfigurationProvider categoryAttributeConfigurationProvider, IOccurrenceAttributeConfigurationRepository occurrenceAttributeConfigurationRepository, Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageAnyOccurrence> getOccurrenceServiceProvider, Func<IAttributeConfiguration, IPlannedOccurrenceStorageInModel> getOccurrenceServiceProviderInModel, Func<ICanGetMergedCondigurationForCategory, bool, IAddonOccurrenceSyncer<RevitInstance>> getOccurrenceSyncer, Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationEntryColumnBuilderFactory, Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory, Frontend.Infrastructure.IInjectionFactory<IColumnBuilder> externalOnlyColumnBuilderFactory, Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory, Lazy<ICategorySelectionRegistryPersister> categorySelectionRegistryPersister, Lazy<IAttributeConfigurationFactory> attributeConfigurationFactory, IAttributeConfigurationGrouper attributeConfigurationGrouper, Lazy<IFilePersisterServiceFactory> filePersisterServiceFactory, Frontend.Infrastructure.IInjectionFactory<IItemCategoryAttributeConfigurationProvider> mergedConfigProvider, Frontend.Infrastructure.IInjectionFactory<ICategoryConfigurationGroupFactory> categoryConfigurationGroupFactory, Frontend.Infrastructure.IInjectionFactory<IDocumentCategoryCache> categoryCache, Frontend.WPF.Services.IMessageBoxService messageBoxService, Infrastructure.Preferences.IUserPreferenceService userPreferenceService, IDbItemBuilderFactory itemMapperBuilderFactory, Func<IAttributeConfigurationExtended, ICanGetMergedCondigurationForCategory, bool, ICanMatchOccurrences<RevitInstance>> buildOccurrenceMatcher, IItemPropertyMapperFactory itemPropertyMapperFactory, IListExporter listExporter)
            : base(getOccurrenceServiceProvider)
        {
            this.defaultAttributeConfigurationProvider = defaultAttributeConfigurationProvider;
            this.categoryAttributeConfigurationProvider = categoryAttributeConfigurationProvider;
            this.occurrenceAttributeConfigurationRepository = occurrenceAttributeConfigurationRepository;
            this.getOccurrenceServiceProvider = getOccurrenceServiceProvider;
            this.getOccurrenceServiceProviderInModel = getOccurrenceServiceProviderInModel;
            this.getOccurrenceSyncer = getOccurrenceSyncer;
            this.classificationEntryColumnBuilderFactory = classificationEntryColumnBuilderFactory;
            this.articleColumnBuilderFactory = articleColumnBuilderFactory;
            this.externalOnlyColumnBuilderFactory = externalOnlyColumnBuilderFactory;
            this.configEditorViewModelFactory = configEditorViewModelFactory;
            this.categorySelectionRegistryPersister = categorySelectionRegistryPersister;
            this.attributeConfigurationFactory = attributeConfigurationFactory;
            this.buildOccurrenceMatcher = buildOccurrenceMatcher;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.listExporter = listExporter;
            // Stored through the base property; LinkArticle, LoadFamily, SaveFamily, AddToGaltenix
            // and GetRevitEquipment all read the key attribute definition from it.
            ArticleAttributeConfiguration = articleAttributeConfiguration;
            // The instance configuration starts as the document's current occurrence
            // configuration. SyncEquipmentInTransaction refuses to run while it is null.
            InstanceAttributeConfiguration = defaultAttributeConfigurationProvider
                .GetCurrentOccurrenceAttributeConfiguration(new RevitCommandDataWrapper(data));
            SelectUniqueRoomAttributeConfigurationCommand = new RevitDelegateCommand(SelectUniqueRoomAttributeConfiguration);
            SelectStandardRoomAttributeConfigurationCommand = new RevitDelegateCommand(SelectStandardRoomAttributeConfiguration);
            SelectArticleAttributeConfigurationCommand = new RevitDelegateCommand(SelectArticleAttributeConfiguration);

            AddToGaltenixCommand = new RevitDelegateCommand(AddToGaltenix);
            DeleteFromGaltenixCommand = new RevitDelegateCommand(DeleteFromGaltenix);
            ToggleOptionsCommand = new RevitDelegateCommand(o => this.ToggleOptions(true));
            ToggleOptionsCommandCancel = new RevitDelegateCommand(o => this.ToggleOptions(false));
            SelectEquipmentCommand = new RevitDelegateCommand(this.SelectEquipment);
            OpenEquipmentListInGaltenixCommand = new RevitDelegateCommand(this.OpenEquipmentListInGaltenix);
            DeleteEquipmentCommand = new RevitDelegateCommand(DeleteEquipment);
            // Adds a single row by pushing galteNix data into the model (SyncData plus
            // UpdateModel), matching by unique id and discipline code only for elements in the
            // model or new ones.
            AddEquipmentCommand = new RevitDelegateCommand(p =>
            {
                var vm = (EquipmentViewModelBase)p;
                this.SyncEquipment(new[] { vm }, SyncOccurrencesModes.SyncData | SyncOccurrencesModes.UpdateModel | SyncOccurrencesModes.MatchByUniqueIdAndDisciplienCodeOnlyIfInModelOrNew | SyncOccurrencesModes.MatchInModelAndGaltenix, "Add galteNix Equipment");
            });
            LinkArticleCommand = new RevitDelegateCommand(LinkArticle);
            PlaceEquipmentCommand = new RevitDelegateCommand(PlaceEquipment);
            LoadFamilyCommand = new RevitDelegateCommand(LoadFamily);
            SaveFamilyCommand = new RevitDelegateCommand(SaveFamily);
            // The command disables itself while it clears by setting IsCanceling and raising
            // CanExecuteChanged on both sides of the work. The lambda reads CancelCommand only
            // when it runs, after the assignment has completed.
            CancelCommand =
                new RevitDelegateCommand(o =>
                {
                    IsCanceling = true;
                    CancelCommand.RaiseCanExecuteChanged();
                    // we don't know if the current task or a task from a different VM is scheduled, so we clear all
                    GaltenixRevitPlugin.CancelAllOneTimeTasks(this);
                    // Clearing the rows and the progress text leaves the list empty until it is
                    // refreshed again.
                    Equipment.Clear();
                    ProgressText = string.Empty;
                    IsCanceling = false;
                    CancelCommand.RaiseCanExecuteChanged();
                }, o => !IsCanceling);
            OpenCategoryDialogCommand =
                new RevitDelegateCommand(o =>
                {
                    // The dialog needs a document, so it opens inside the queued task, where the
                    // active UI document is available.
                    GaltenixRevitPlugin.EnqueueOneTimeTask(ui => OpenCategoryDialog(new RevitIdlingCommandData(ui.ActiveUIDocument.Document)), this);
                });
            // Marks the Revit-only parts of the view as visible for this host.
            RevitVisibility = Visibility.Visible;
            this.grouper = attributeConfigurationGrouper;
            this.filePersisterServiceFactory = filePersisterServiceFactory;
            this.mergedConfigProvider = mergedConfigProvider;
            this.categoryConfigurationGroupFactory = categoryConfigurationGroupFactory;
            this.categoryCache = categoryCache;
            this.messageBoxService = messageBoxService;
            this.userPreferenceService = userPreferenceService;
            this.itemMapperBuilderFactory = itemMapperBuilderFactory;
        }
        
        /// <summary>
        /// <see cref="Torvoza.Galtenix.ViewModel.EquipmentListViewModel.FilterLabel"/>
        /// </summary>
        public string FilterLabel
        {
            // Localised label for the filter box, looked up on every read.
            get { return global::Languages.Language.GetLang("LANG_REVIT_FILTER"); }
        }

        /// <summary>
        /// <see cref="Torvoza.Galtenix.ViewModel.EquipmentListViewModel.StandardRoomAttributeConfiguration"/>
        /// </summary>
        public IAttributeConfigurationExtended StandardRoomAttributeConfiguration { get; protected set; }

        public DelegateCommand OpenCategoryDialogCommand { get; set; }

        /// <summary>Run when the list window closes (the room and model lists stop their idle tasks).</summary>
        public DelegateCommand WindowCloseCommand { get; set; }

        /// <summary>
        /// Returns a new array on every read with the three choices in display order; the selected
        /// one is persisted through ShowModelGroups.
        /// </summary>
        public IEnumerable<ShowModelGroupOption> ShowModelGroupOptions
        {
            get
            {
                return new[]
                {
                    ShowModelGroupOption.ShowAll, ShowModelGroupOption.ShowGroups,
                    ShowModelGroupOption.ShowGroupedInstances
                };
            }
        }

        /// <summary>
        /// Command Update all Revit models if possible.
        /// Called by "update all"
        /// </summary>
        public DelegateCommand UpdateAllModelCommand
        {
            // CanExecute is true when any row can add missing equipment, or when any row with an
            // article can be deleted from Revit. DeleteEquipment raises CanExecuteChanged after
            // its commit so the button state follows.
            get
            {
                return updateAllModelCommand ??
                    (updateAllModelCommand = new RevitDelegateCommand(SyncAllModelCommandExecute,
                        args => Equipment.OfType<TRowViewModel>().Any(vm => vm.CanAddMissingEquipment) ||
                            Equipment.OfType<TRowViewModel>().Any(vm => vm.Article != null && vm.CanDeleteFromRevit)));
            }
        }

        /// <summary>
        /// Called by "update all data"
        /// </summary>
        public DelegateCommand SyncAllDataCommand
        {
            get
            {
                return syncAllDataCommand ??
                    (syncAllDataCommand =
                        new RevitDelegateCommand(o =>
                        {
                            // The flags come from the user options and rights. For example, with
                            // SplitOnDataSync on, SolveAmbiguityOnDataSync off and EquipmentRights
                            // at Limited, the mode is SyncData | MatchInModelAndGaltenix | Split |
                            // IgnoreOccurrenceRestrictionsSetForModelledInstances.
                            SyncOccurrencesModes syncMode =
                                SyncOccurrencesModes.SyncData |
                                    SyncOccurrencesModes.MatchInModelAndGaltenix |
                                    (this.SplitOnDataSync ? SyncOccurrencesModes.Split : SyncOccurrencesModes.None) |
                                    (this.SolveAmbiguityOnDataSync ? SyncOccurrencesModes.SolvingAmbiguities : SyncOccurrencesModes.None) |
                                    (Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser.EquipmentRights <= PermissionLevel.Limited ?
                                    SyncOccurrencesModes.IgnoreOccurrenceRestrictionsSetForModelledInstances : SyncOccurrencesModes.None);

                            // Only rows that the current SelectedItemFilter shows are synced. The
                            // command can run once the list holds any row of the row type.
                            this.SyncEquipment(Equipment.OfType<TRowViewModel>().Where(item => SelectedItemFilter.Show(item)), syncMode
                                , "Synchronize equipment data with galteNix");
                        },
                            args => Equipment.OfType<TRowViewModel>().Any()));
            }
        }

        /// <summary>
        /// "Add" Command to add a piece of equipment from Revit to galteNix (if not planned yet).
        /// </summary>
        public DelegateCommand AddEquipmentCommand { get; set; }

        /// <summary>
        /// "Place" Command to place a selected piece of equipment into the active view.
        /// </summary>
        public DelegateCommand PlaceEquipmentCommand { get; set; }

        /// <summary>
        /// "Delete" command to delete the selected item from Revit and galteNix.
        /// </summary>
        public DelegateCommand DeleteEquipmentCommand { get; set; }

        /// <summary>
        /// "Link" command to open <see cref="ArticleSyncViewModel"/> and link any chosen article from galteNix to the selected piece of equipment.
        /// </summary>
        public DelegateCommand LinkArticleCommand { get; set; }

        /// <summary>
        /// "Download" command to download the corresponding family file for this article from galteNix.
        /// </summary>
        public DelegateCommand LoadFamilyCommand { get; set; }

        /// <summary>
        /// "Upload" command to upload the corresponding family file for this article to galteNix.
        /// </summary>
        public DelegateCommand SaveFamilyCommand { get; set; }

        /// <summary>
        /// Whether to look if there are any instances of this family in any linked models. If not, only instances within this document will be be shown.
        /// </summary>
        public bool LookForFamiliesInLinkedModels
        {
            get
            {
                // On first read the registry value is loaded with ReadBoolean and cached in the
                // field; the null-coalescing assignment returns the cached nullable, and Value
                // unwraps it.
                return (lookForFamiliesInLinkedModels ?? (lookForFamiliesInLinkedModels =
                    Registry.ReadBoolean(Registry.Key.EquipmentOptionsLookInLinkedModels))).Value;
            }
            set
            {
                // The cache and the registry are updated together, so the choice survives across
                // sessions and later reads skip the registry.
                lookForFamiliesInLinkedModels = value;
                Registry.WriteBoolean(Registry.Key.EquipmentOptionsLookInLinkedModels, value);
            }
        }

        /// <summary>
        /// Whether to select the corresponding element in this document when an item in the list is selected.
        /// </summary>
        public bool ShowInModelOnSelection
        {
            get
            {
                // Loaded with ReadBooleanDefaultTrue, unlike the linked-models flag, and cached
                // the same way.
                return (showInModelOnSelection ?? (showInModelOnSelection =
                    Registry.ReadBooleanDefaultTrue(Registry.Key.ShowInModelOnSelection))).Value;
            }
            set
            {
                showInModelOnSelection = value;
                Registry.WriteBoolean(Registry.Key.ShowInModelOnSelection, value);
            }
        }

        /// <summary>
        /// How to show model groups.
        /// </summary>
        public ShowModelGroupOption ShowModelGroups
        {
            // Not cached: every read parses the stored enum name again. The fallback string "0"
            // parses as the enum member whose numeric value is 0, and a stored string that names
            // no member makes Enum.Parse throw.
            get { return (ShowModelGroupOption)Enum.Parse(typeof(ShowModelGroupOption), Registry.ReadString(Registry.Key.ShowModelgroups, "0")); }
            set
            {
                // Stored as the member name through ToString, which the getter parses back.
                Registry.WriteString(Registry.Key.ShowModelgroups, value.ToString());
            }
        }

        /// <summary>
        /// Whether to show nested families separately (false) or together with their host (true).
        /// </summary>
        public bool HideNestedFamilies
        {
            get
            {
                // Cached like the other flags. GetRevitEquipment tests the backing field when it
                // filters nested instances.
                return (hideNestedFamilies ?? (hideNestedFamilies =
                    Registry.ReadBooleanDefaultTrue(Registry.Key.HideNestedFamilies))).Value;
            }
            set
            {
                hideNestedFamilies = value;
                Registry.WriteBoolean(Registry.Key.HideNestedFamilies, value);
            }
        }

        /// <summary>
        /// Indicates whether multiple instances of synchronized occurence may originate in the same model element.
        /// </summary>
        public bool SplitOnDataSync
        {
            get
            {
                // SyncAllDataCommand, UpdateGaltenixCommand and UpdateAllGaltenix add the Split
                // flag when this option is true.
                return (splitOnDataSync ?? (splitOnDataSync = Registry.ReadBoolean(Registry.Key.Split))).Value;
            }
            set
            {
                splitOnDataSync = value;
                // Raising EnableSplitOptions makes bindings read that getter, which in turn raises
                // SplitBySystemMembership, so the dependent checkbox is updated when this option
                // changes.
                this.Notify(() => EnableSplitOptions);
                Registry.WriteBoolean(Registry.Key.Split, value);
            }
        }

        /// <summary>
        /// Whether the split options are enabled.
        /// </summary>
        public bool EnableSplitOptions { get { this.Notify(() => SplitBySystemMembership); return SplitOnDataSync; } }

        /// <summary>
        /// Indicates whether multiple instances of synchronized occurence may originate in the same model element.
        /// </summary>
        public bool SplitBySystemMembership
        {
            get
            {
                // While splitting is off, the stored value is neither read nor changed, so the
                // earlier choice comes back when splitting is turned on again.
                if (SplitOnDataSync)
                {
                    return (splitBySystemMembership ?? (splitBySystemMembership = Registry.ReadBoolean(Registry.Key.SplitBySystemMembership))).Value;
                }

                return false;
            }
            set
            {
                // The setter writes even when splitting is off; the getter still reports false
                // until SplitOnDataSync is true.
                splitBySystemMembership = value;
                Registry.WriteBoolean(Registry.Key.SplitBySystemMembership, value);
            }
        }

        public bool SolveAmbiguityOnDataSync
        {
            get
            {

                // Persisted under the MatchOccurrencesRandomly key. When true, the sync modes get
                // the SolvingAmbiguities flag.
                return (solveAmbiguityOnDataSync ?? (solveAmbiguityOnDataSync = Registry.ReadBoolean(Registry.Key.MatchOccurrencesRandomly))).Value;
            }
            set
            {
                solveAmbiguityOnDataSync = value;
                Registry.WriteBoolean(Registry.Key.MatchOccurrencesRandomly, value);
            }
        }

        public override DelegateCommand SelectInstanceAttributeConfigurationCommand
        {
            get
            {
                return selectInstanceAttributeConfigurationCommand ?? (selectInstanceAttributeConfigurationCommand =
                    new RevitDelegateCommand(o =>
                    {
                        // EnqueueOneTimeTask is used and not simply executed so this work item will run after 
                        // the current item that has posted it (the window will be closed first).
                        GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
                        {
                            // The data wrapper is built inside the task because the active
                            // document is only known once the queued task runs.
                            var data = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                            var attributeConfigurationSelectionViewModel =
                                new AttributeConfigurationSelectionViewModel(
                                    data, ShowConfigOptions.ShowOccurrenceAttributeConfigs, this.grouper,
                                    this.categorySelectionRegistryPersister.Value, this.attributeConfigurationFactory.Value,
                                    ProjectBase.CurrentInstance.CurrentUser, this.configEditorViewModelFactory,
                                    ProjectBase.CurrentInstance.Cache);
                            Frontend.WPF.Dialogs.DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, attributeConfigurationSelectionViewModel);

                            AttributeConfigurationSelectionOption newConf =
                                attributeConfigurationSelectionViewModel.OccurrenceAttributeConfigs.SelectedConfiguration;
                            // Without a selection the user sees an error and the list window is
                            // closed instead of keeping the old configuration.
                            if (newConf == null)
                            {
                                Frontend.WPF.Dialogs.DialogServiceBase.CommonDialogService.ShowMessageBox(this,
                                    global::Languages.Language.GetLang("LANG_NO_VALID_ATTRIBUTE_CONFIGURATION_FOUND_INSTRUCTION"),
                                    global::Languages.Language.GetLang("LANG_ERROR"),
                                    MessageBoxButton.OK, MessageBoxImage.Error);
                                Close();
                                return;
                            }

                            // The reference comparison avoids a PropertyChanged notification when
                            // the same configuration object was chosen again.
                            if (!ReferenceEquals(InstanceAttributeConfiguration, newConf.Configuration))
                            {
                                InstanceAttributeConfiguration = newConf.Configuration;
                                OnPropertyChanged("InstanceAttributeConfiguration");
                            }
                            // Rebuilt after every successful selection, even when the main
                            // configuration did not change. It holds the chosen configuration plus
                            // the current choice of each sub-configuration that has one, and Union
                            // drops duplicates.
                            this.singleSyncSyncAttributeConfigurationSelection = new SingleSyncAttributeConfigurationSelection(
                                    (new[] { newConf.Configuration })
                                        .Union(attributeConfigurationSelectionViewModel.OccurrenceAttributeConfigs
                                            .SubAttributeConfigurations.Where(option =>
                                                null != option?.CurrentSelectionOption)
                                            .Select(options => options.CurrentSelectionOption.Configuration)));
                        }, this);
                    }));
            }
        }

        public override DelegateCommand UpdateGaltenixCommand
        {
            get
            {
                // Pushes one row into galteNix. New occurrences are planned even when the room is
                // not modelled, and the Split and SolvingAmbiguities flags follow the user
                // options.
                return updateGaltenixCommand ?? (updateGaltenixCommand = new RevitDelegateCommand(param =>
                {
                    this.SyncEquipment(new[] {(EquipmentViewModelBase) param},
                        SyncOccurrencesModes.MatchInModelAndGaltenix | SyncOccurrencesModes.UpdateGaltenix |
                        SyncOccurrencesModes.MatchByUniqueIdAndDisciplienCodeOnlyIfInModelOrNew |
                        SyncOccurrencesModes.CreateNewOccurrencesEvenIfRoomIsNotModeled |
                        SyncOccurrencesModes.PlanInGaltenix |
                        (SplitOnDataSync ? SyncOccurrencesModes.Split : SyncOccurrencesModes.None) |
                        (SolveAmbiguityOnDataSync ? SyncOccurrencesModes.SolvingAmbiguities : SyncOccurrencesModes.None), "Update items in galteNix");
                }));
            }
        }

        /// <summary>
        /// <see cref="Torvoza.Galtenix.ViewModel.EquipmentListViewModel.UpdateAllModelCommandLabel"/>
        /// </summary>
        public override string UpdateAllModelCommandLabel
        {
            get { return global::Languages.Language.GetLang("LANG_UPDATE_REVIT"); }
        }

        protected override Registry.IKey RegKeyArticleResponsibility
        {
            // Adds the prefix to the shared responsibility key, so this list reads and writes its
            // own registry entry.
            get { return Registry.Key.ArticleResponsibility.WithPrefix("revitplugin-"); }
        }

        protected IOccurrenceAttributeConfigurationRepository Repository
        {
            get
            {
                // Gives subclasses the repository that GetAllInstanceConfigs loads from.
                return this.occurrenceAttributeConfigurationRepository;
            }
        }

        /// <summary>
        /// <see cref="Torvoza.Galtenix.ViewModel.EquipmentListViewModel.SelectEquipment"/>
        /// </summary>
        /// <param name="param"></param>
        public override void SelectEquipment(object param)
        {
            // The cast throws if the parameter is not the row type.
            var vm = (TRowViewModel)param;
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                // Only instances of the host document are selected, since elements of linked
                // models cannot be selected by UniqueId in the active document.
                ModelInterface.SelectElementsInModel(
                    vm.Instances.Where(x => !x.InDocument.IsLinkedDocument).Select(x => x.UniqueId),
                    ui.ActiveUIDocument);
                // The view zooms to the row's Revit room only when something ended up selected.
                if ((ui.ActiveUIDocument.Selection.GetElementIds() != null) && ui.ActiveUIDocument.Selection.GetElementIds().Count > 0)
                {
                    ModelInterface.ZoomOnElementInModel(vm.RevitRoomId, ui.ActiveUIDocument);
                }
            }, this);
        }

        /// <summary>
        /// <see cref="Torvoza.Galtenix.ViewModel.EquipmentListViewModel.UpdateAllGaltenix"/>
        /// </summary>
        /// <param name="equipment"></param>
        protected override void UpdateAllGaltenix(IEnumerable<EquipmentViewModel> equipment)
        {
            // Uses the same flags as UpdateGaltenixCommand, but applies them to all rows the
            // filter shows instead of a single one.
            SyncOccurrencesModes syncMode = SyncOccurrencesModes.MatchInModelAndGaltenix | SyncOccurrencesModes.UpdateGaltenix | SyncOccurrencesModes.MatchByUniqueIdAndDisciplienCodeOnlyIfInModelOrNew | SyncOccurrencesModes.CreateNewOccurrencesEvenIfRoomIsNotModeled | SyncOccurrencesModes.PlanInGaltenix | (SplitOnDataSync ? SyncOccurrencesModes.Split : SyncOccurrencesModes.None) | (SolveAmbiguityOnDataSync ? SyncOccurrencesModes.SolvingAmbiguities : SyncOccurrencesModes.None);
            this.SyncEquipment(equipment.OfType<EquipmentViewModelBase>().Where(item => SelectedItemFilter.Show(item)), syncMode, global::Languages.Language.GetLang("LANG_UPDATE_ITEMS_PLANNED_IN_GALTENIX"));
        }

        /// <summary>
        /// Sync the list in the window of this view model.
        /// </summary>
        protected void SyncEquipment(IEnumerable<EquipmentViewModelBase> equipment,
            SyncOccurrencesModes syncMode, string transactionName)
        {
            // The lambda returns the boolean result of the in-transaction sync to
            // RevitTaskExecutor; the view model is passed as the task owner.
            RevitTaskExecutor.ExecuteInTransaction(transactionName, data =>
                SyncEquipmentInTransaction(equipment, syncMode, data), this);
        }

        protected MergedConfigurationSelector BuildMergedConfigurationSelector(IRevitCommandData data)
        {
            // The category provider, optional single-sync selection, all instance configurations,
            // read builder and instance attribute manager are combined into one selector.
            // SyncEquipmentInTransaction uses it for both the matcher and the syncer, so both
            // apply the same merge rules.
            return new MergedConfigurationSelector(this.categoryAttributeConfigurationProvider, Maybe.AThingOrNull(this.singleSyncSyncAttributeConfigurationSelection),
                GetAllInstanceConfigs(), Torvoza.Galtenix.Revit.Classes.OccurrenceAttributeConfigurationBuilder.GetBuilderRead(),
                new RevitExternalInstanceAttributeManager(data));
        }

        /// <summary>
        /// Sync the given equipment data with galteNix
        /// </summary>
        private bool SyncEquipmentInTransaction(IEnumerable<EquipmentViewModelBase> equipment,
            SyncOccurrencesModes syncMode, IRevitCommandData data, bool skipPreview = false)
        {
            // Returning false here lets AddToGaltenix roll back its transaction. No room, article
            // or category has been collected at this point.
            if (null == this.InstanceAttributeConfiguration)
            {
                // Abort if there is no valid configuration for syncing
                Frontend.WPF.Dialogs.DialogServiceBase.CommonDialogService.ShowMessageBox(this,
                    global::Languages.Language.GetLang("LANG_NO_VALID_ATTRIBUTE_CONFIGURATION_FOUND_INSTRUCTION"),
                    global::Languages.Language.GetLang("LANG_ERROR"),
                    MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            // The merged configuration covers all categories and later drives shared parameter
            // creation and the occurrence services.
            IAttributeConfigurationExtended allCategoriesConfig = GetConfigurationToUse(data);

            // The options carry the sync mode plus the selected instance, article and room
            // configurations, so the sync method does not need to read them from this view model.
            var syncOptions = new SyncOptions(syncMode)
            {
                SelectedInstanceConfig = this.InstanceAttributeConfiguration,
                SelectedArticleConfig = defaultAttributeConfigurationProvider.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(data)),
                SelectedRoomConfig = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data),
                AllCategoriesConfig = allCategoriesConfig,
                AllInstanceConfigurations = GetAllInstanceConfigs(),
                HideNotToBeModeled = this.HideNotToBeModeled,
                HideSubFFE = this.HideSubFFE,
                SingleSyncAttributeConfigurationSelection = this.singleSyncSyncAttributeConfigurationSelection
            };

            var mergedConfigurationSelector = this.BuildMergedConfigurationSelector(data);
            // The model proxy resolves stored type and instance ids to Revit elements, and looks
            // in linked models when that option is on.
            var modelProxy = ModelProxy.Create(data, this.LookForFamiliesInLinkedModels);
            // Categories of every article type and matched instance collected below; each gets
            // instance shared parameters before the sync runs.
            var categories = new List<Category>();
            // create spaces
            var structure = new List<MatchedInstancesInRoomContainer<RevitInstance, RevitArticle, RevitSpatialElement>>();
            // Rows without a galteNix room or a Revit room cannot be placed in a room container
            // and are skipped; rows are grouped by galteNix room id, and the Revit room of the
            // first row stands for the whole group.
            foreach (var rowsInSameRoomVm in equipment.Where(row => null != row.Room && null != row.RevitRoomId).GroupBy(row => row.Room.Id))
            {
                // The lookup runs in the host document. If it gives nothing or no SpatialElement,
                // the whole room group is skipped.
                var room = data.Document.GetElement(rowsInSameRoomVm.First().RevitRoomId) as SpatialElement;

                if (null == room)
                {
                    continue;
                }

                // The galteNix room and the Revit room are already paired through the row, so the
                // container is marked Matched directly.
                var spaceToSync = new LinkedItemBase<RevitSpatialElement, AbstractRoom>
                {
                    GaltenixItem = rowsInSameRoomVm.First().Room,
                    State = LinkedItemStates.Matched,
                    ExternalElement = new RevitSpatialElement(room)
                };

                var instancesToSync = new List<MatchedArticleInstancesContainer<RevitInstance, RevitArticle>>();

                // Rows without an article or without any type id are left out here and handled by
                // the unmatched collections below. The remaining rows are grouped by article id.
                foreach (var rowGroup in rowsInSameRoomVm.Where(row => null != row.Article && null != row.TypeIds && row.TypeIds.Any()).GroupBy(row => row.Article.Id))
                {
                    // The first type id of the first row stands for the article; if the proxy
                    // cannot resolve it, every row of that article in this room is skipped.
                    var revitArticle = modelProxy.Retrieve(rowGroup.First().TypeIds.First());

                    if (revitArticle.HasValue)
                    {
                        // Categories are compared by Id rather than by reference, so the same
                        // category is kept once.
                        if (categories.All(category => category.Id != revitArticle.Value.RevitElement.Category.Id))
                        {
                            categories.Add(revitArticle.Value.RevitElement.Category);
                        }
                        // One article container is shared by all rows of the group, and each row
                        // adds its own instance container.
                        var articleToSync = new LinkedItemBase<RevitArticle, Article>
                        {
                            GaltenixItem = rowGroup.First().Article,
                            State = LinkedItemStates.Matched,
                            ExternalElement = revitArticle.Value
                        };

                        foreach (var rowVm in rowGroup)
                        {
                            // Each row is matched on its own, pairing its resolved instances with
                            // its planned occurrences under the current instance configuration.
                            IMatchedAggregatedOccurrence<RevitInstance> matched = GetMatchedInstances(
                                rowVm, modelProxy,
                                InstanceAttributeConfiguration,
                                mergedConfigurationSelector);

                            instancesToSync.Add(new MatchedArticleInstancesContainer<RevitInstance, RevitArticle>(articleToSync, matched));

                            // Categories of matched instances join the list too, because instances
                            // can belong to other categories than the article type.
                            var addedCategories = matched.MatchedInstances.Select(
                                instance => instance.ElementType.RevitElement.Category)
                                .Where(newCategory => categories.All(category => category.Id != newCategory.Id)).ToList();

                            categories.AddRange(addedCategories);
                        }
                    }
                }

                // Rows without an article are only sent on as new articles when that mode is set,
                // and article rows with no Revit type are only planned in galteNix under
                // PlanInGaltenix; otherwise both are empty.
                var addOrUpdateArticles = new MatchedInstancesByArticleContainer<RevitInstance, RevitArticle>(instancesToSync)
                {
                    InstancesOfUnmatchedArticles = syncMode.HasFlag(SyncOccurrencesModes.CreateNewArticleWithProperties)
                        ? rowsInSameRoomVm.Where(row => null == row.Article).SelectMany(row => GroupInstancesByArticle(row, modelProxy))
                        : Enumerable.Empty<InstancesGroupedByArticle<RevitInstance, RevitArticle>>(),

                    OccurrencesOfUnmatchedArticles = syncMode.HasFlag(SyncOccurrencesModes.PlanInGaltenix)
                        ? rowsInSameRoomVm.Where(row => null == row.TypeIds || !row.TypeIds.Any()).Where(row => null != row.Article && row.ToBeDrawn).GroupBy(row => row.Article)
                            .Select(groupOfOccurrences => new OccurrencesGroupedByArticle(groupOfOccurrences.Key, groupOfOccurrences.Where(rowVM => rowVM?.Occurrences?.Occurrences != null).SelectMany(rowVM => rowVM.Occurrences.Occurrences)))
                        : Enumerable.Empty<OccurrencesGroupedByArticle>()
                };

                // A room is only kept when it has something to sync. For example, a room whose
                // only rows have no article, with neither CreateNewArticleWithProperties nor
                // PlanInGaltenix set, has three empty collections and is dropped.
                if (addOrUpdateArticles.MatchedArticlesContent.Any() || addOrUpdateArticles.InstancesOfUnmatchedArticles.Any() || addOrUpdateArticles.OccurrencesOfUnmatchedArticles.Any())
                {
                    structure.Add(new MatchedInstancesInRoomContainer<RevitInstance, RevitArticle, RevitSpatialElement>(spaceToSync, addOrUpdateArticles));
                }
            }

            // AddToGaltenix skips the preview when it has just created the article, since the user
            // has already confirmed in the new-article dialog.
            if (!skipPreview)
            {
                // The preview counts expected changes per matched article, plus the unmatched
                // instances and occurrences of each room.
                var previewMessage = new GeneralSyncInstancesPreview(syncMode);

                foreach (var itemsToSync in structure)
                {
                    itemsToSync.MatchedArticlesContent.ForEach(previewMessage.Add);
                    var noArticleLinkedResult = new SimpleMatchedAggregatedOccurrence
                    {
                        UnmatchedInstances = itemsToSync.InstancesOfUnmatchedArticles.SelectMany(groupOfInstances => groupOfInstances).Count(),
                        UnmatchedOccurrences = itemsToSync.OccurrencesOfUnmatchedArticles.SelectMany(groupOfOccurrences => groupOfOccurrences)
                    };

                    previewMessage.Add(noArticleLinkedResult);
                }

                // The question is asked only when the preview expects a change. The caption
                // prefers UpdateGaltenix over UpdateModel and falls back to "Synchronize" for
                // data-only runs.
                if (previewMessage.IsChangeExpected)
                {
                    string caption = syncMode.HasFlag(SyncOccurrencesModes.UpdateGaltenix)
                        ? global::Languages.Language.GetLang("LANG_UPDATE_GALTENIX")
                        : syncMode.HasFlag(SyncOccurrencesModes.UpdateModel)
                            ? global::Languages.Language.GetLang("LANG_UPDATE_MODEL")
                            : "Synchronize";
                    MessageBoxResult result = Frontend.WPF.Dialogs.DialogServiceBase.CommonDialogService.ShowMessageBox(this, string.Format(global::Languages.Language.GetLang("LANG_PROCEED_QUESTION"), previewMessage), caption,
                        MessageBoxButton.YesNo, MessageBoxImage.Question);

                    // Declining returns false before shared parameters are created or anything is
                    // written.
                    if (result != MessageBoxResult.Yes)
                    {
                        return false;
                    }
                }
            }

            // Shared parameters must exist on every collected category before the sync can write
            // instance values into them.
            categories.ForEach(c => allCategoriesConfig.CreateInstanceSharedParameters(c, data.Document));

            // The occurrence finder, the in-model store and the syncer are all built from the same
            // merged configuration and selector.
            IStorageAnyOccurrence findOccurrences = this.getOccurrenceServiceProvider.Invoke(allCategoriesConfig, LoadOccurrencesFilter);
            IPlannedOccurrenceStorageInModel saveOccurrences = this.getOccurrenceServiceProviderInModel(allCategoriesConfig);            
            var syncer = this.getOccurrenceSyncer(mergedConfigurationSelector, syncOptions.UpdateGaltenix);
            var syncInstancesMethod = new SyncInstancesMethod<RevitInstance, RevitArticle, RevitSpatialElement>
                (new RevitInstancesMethodsProvider(data), syncer, saveOccurrences);

            var syncOccurrencesHelper =
                new SyncOccurrencesHelper<RevitInstance>(findOccurrences, saveOccurrences);
            // The synchronisation runs over all room containers in one call. The list is refreshed
            // afterwards whatever the result.
            var syncInstancesMethodResult = syncInstancesMethod.Synchronize(syncOptions, structure, syncOccurrencesHelper);
            RefreshCommand.Execute(null);

            // Result notes with exceptions are shown in three groups (discrepancies, ambiguities
            // and general errors), and the method still returns true.
            if (syncInstancesMethodResult.ResultNotes.ContainsExceptions)
            {
                Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel.SyncResultViewModel.Show(syncInstancesMethodResult.Changes,
                    new Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel.ExceptionNote[]
                    {
                        new Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel.DiscrepantValuesExceptionNote(
                            syncInstancesMethodResult.ResultNotes.WithFilter(t => t == ResultCategory.Discrepancies)),
                        new Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel.AmbiguityExceptionNote(syncInstancesMethodResult.ResultNotes.WithFilter(t => t == ResultCategory.Ambiguity)),
                        new Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel.GeneralErrorsExceptionNote(syncInstancesMethodResult.ResultNotes.WithFilter(t => t == ResultCategory.Errors))
                    });
            }

            return true;
        }

        /// <summary>
        /// Creates a group for each article that has at least one instance of it in the model. All instances without an article, are classified as "unknown" and, therefore, grouped together.
        /// </summary>
        private IEnumerable<InstancesGroupedByArticle<RevitInstance, RevitArticle>> GroupInstancesByArticle(EquipmentViewModelBase rowVM, ModelProxy modelProxy)
        {
            // A null row or a row without instances yields an empty sequence, so the caller's
            // SelectMany adds nothing.
            if (null == rowVM || null == rowVM.Instances)
            {
                return Enumerable.Empty<InstancesGroupedByArticle<RevitInstance, RevitArticle>>();
            }

            // Instances the proxy cannot resolve are dropped, and the rest are grouped by element
            // type compared by UniqueId. For example, three instances of types A, A and B give two
            // groups, each wrapped in a RevitArticle of its type.
            return rowVM.Instances.Select(instanceRead => modelProxy.Retrieve(instanceRead))
                .Where(x => x.HasValue).Select(x => x.Value)
                .GroupBy(instance => (ElementType)instance.ElementType.RevitElement, new ElementTypeByUniqueIdComparer())
                .Select(groupOfInstances => new InstancesGroupedByArticle<RevitInstance, RevitArticle>(new[] { new RevitArticle(groupOfInstances.Key) }, groupOfInstances));         
        }

        /// <summary>
        /// Deletes the selected piece of equipment from Revit (including all the instances of this family).
        /// </summary>
        /// <param name="param">piece of equipment</param>
        public void DeleteEquipment(object param)
        {
            // The cast happens before queuing, so a wrong parameter type throws at once.
            var vm = (TRowViewModel)param;
            GaltenixRevitPlugin.EnqueueOneTimeTask(obj =>
            {
                Document doc = obj.ActiveUIDocument.Document;

                // Only the surplus is deleted. For example, ModelCountTotal 5, GrossCount 2 and
                // ModelCountCurrentModel 4 give min(3, 4) = 3, so the first three host-document
                // instances are removed.
                long count = Math.Min(vm.ModelCountTotal - vm.GrossCount, vm.ModelCountCurrentModel);

                // Linked-model instances cannot be deleted from the host document, so only host
                // UniqueIds are collected.
                var uniqueIds = vm.Instances.Where(x => !x.InDocument.IsLinkedDocument).Select(x => x.UniqueId).ToList();
                Transaction transaction = doc.InitializeTransaction(global::Languages.Language.GetLang("LANG_DELETE_GALTENIX_EQUIPMENT"));
                // All deletions share one transaction and are committed together below.
                transaction.Start();

                for (int i = 0; i < count; i++)
                {
                    Element element = doc.GetElement(uniqueIds[i]);
                    // A missing element is reported and skipped, and the loop goes on with the
                    // next id.
                    if (element == null)
                    {
                        MessageBox.Show(global::Languages.Language.GetLang("LANG_UNABLE_TO_FIND_ELEMENT_X").FormatWith(uniqueIds[i]));
                        continue;
                    }

                    ICollection<ElementId> id;
                    try
                    {
                        // Delete returns the ids of everything it removed, dependents included. A
                        // failing delete is reported and the loop continues.
                        id = doc.Delete(element.Id);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message, global::Languages.Language.GetLang("LANG_UNABLE_TO_DELETE_ELEMENT"));
                        continue;
                    }

                    // The row forgets the instance only when Revit reports that something was
                    // deleted.
                    if (id != null && id.Count > 0)
                    {
                        vm.DeleteInstance(uniqueIds[i]);
                    }
                }
                // After a successful commit the row is removed once no instance is left in any
                // model; otherwise it is refreshed. The update-all command then re-evaluates
                // whether it can run.
                if (RevitUtils.CommitWithChecks(transaction, doc) == Autodesk.Revit.DB.TransactionStatus.Committed)
                {
                    // if this was the last instance we can remove the item at all from the list
                    if (vm.ModelCountTotal == 0)
                    {
                        RemoveItemFromEquipmentList(vm);
                    }
                    else
                    {
                        vm.Refresh();
                    }
                    this.UpdateAllModelCommand.RaiseCanExecuteChanged();
                }
            }, this);
        }

        public void PlaceEquipment(object param)
        {
            // The soft cast lets a wrong parameter through as null until the task dereferences it.
            var vm = param as TRowViewModel;

            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                // Placement is offered only in a plan view of an open document; otherwise the task
                // ends without refreshing.
                if (ui.ActiveUIDocument == null || !(ui.ActiveUIDocument.ActiveView is ViewPlan))
                {
                    return;
                }

                Document doc = ui.ActiveUIDocument.Document;

                if (!vm.TypeIdsInCurrentDocument.Any())
                {
                    return;
                }

                FamilySymbol symbol;
                // With several types in the current document the user picks one by its Name, and
                // type ids that no longer resolve to a FamilySymbol are left out of the choice.
                if (vm.TypeIdsInCurrentDocument.Count() > 1)
                {
                    var symbolsInDocument = vm.TypeIdsInCurrentDocument.Select(typeRead => doc.GetElement(typeRead.UniqueId) as FamilySymbol).IgnoreNulls().ToList();

                    symbol = SelectorDialog.Show(
                        global::Languages.Language.GetLang("LANG_CHOOSE_WHICH_SYMBOL_TO_PLACE"), symbolsInDocument,
                        "Name");
                }
                else
                {
                    symbol = doc.GetElement(vm.TypeIdsInCurrentDocument.First().UniqueId) as FamilySymbol;
                }

                if (symbol != null)
                {
                    try
                    {
                        // Revit runs the placement prompt until the user ends it. Its
                        // invalid-operation and cancel exceptions are shown as messages, so the
                        // list refresh below still runs.
                        ui.ActiveUIDocument.PromptForFamilyInstancePlacement(symbol);
                    }
                    catch (Autodesk.Revit.Exceptions.InvalidOperationException e)
                    {
                        MessageBox.Show(e.Message);
                    }
                    catch (Autodesk.Revit.Exceptions.OperationCanceledException e)
                    {
                        MessageBox.Show(e.Message);
                    }
                }
                RefreshCommand.Execute(null);
            }, this, "Place equipment in view and press ESC to end");
        }

        public void LinkArticle(object param)
        {
            var occ = (TRowViewModel)param;
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                // The repository and state provider are built inside the task from the active
                // document, with the write builder for article attributes.
                var uiDocREvitCommandData = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                IArticleAttributeConfigurationBuilder builderWrite = ArticleAttributeConfigurationBuilder.GetBuilderWrite();
                RevitExternalArticleAttributeManager attributeManager = new RevitExternalArticleAttributeManager(uiDocREvitCommandData);
                ItemAttributeConfigurationRepository itemAttributeConfigurationRepository =
                    new ItemAttributeConfigurationRepository(attributeManager, builderWrite);
                MultiConfigStateProvider stateProvider = new MultiConfigStateProvider(
                    itemAttributeConfigurationRepository, this.mergedConfigProvider.Create(), this.categoryConfigurationGroupFactory.Create());
                // The sync view model is disposed when the dialog closes, and the list is
                // refreshed afterwards to show any new link.
                using (var viewModel = new ArticleSyncViewModel(uiDocREvitCommandData,
                    this.categoryCache.Create(), this.ArticleAttributeConfiguration,
                    this.classificationEntryColumnBuilderFactory, this.articleColumnBuilderFactory, this.externalOnlyColumnBuilderFactory,
                    this.configEditorViewModelFactory, this.userPreferenceService, this.itemMapperBuilderFactory,
                    stateProvider, this.itemPropertyMapperFactory, this.messageBoxService, this.listExporter))
                {
                    // The dialog preselects the row's article when it has one, and otherwise the
                    // first type of the row in the current document, if that resolves to an
                    // ElementType.
                    if (null != occ.Article)
                    {
                        viewModel.SelectedArticleId = occ.Article.Id;
                    }
                    else if (occ.TypeIdsInCurrentDocument.Any())
                    {
                        var symbol = ui.ActiveUIDocument.Document.GetElement(occ.TypeIdsInCurrentDocument.First().UniqueId) as ElementType;

                        if (null != symbol)
                        {
                            viewModel.SelectedRevitFamilySymbol = symbol;
                        }
                    }
                    var window = new ArticleSyncWindow { LoadedCommand = viewModel.LoadedCommand };
                    Frontend.WPF.Dialogs.DialogHelper.ShowDialog(window, viewModel);
                }
                RefreshCommand.Execute(null);
            }, this, global::Languages.Language.GetLang("LANG_LINKING"));
        }

        /// <summary>
        /// Searches a matching family file in galteNix and downloads it to the local directory.
        /// </summary>
        /// <param name="param">piece of equipment</param>
        public void LoadFamily(object param)
        {
            var vm = (TRowViewModel)param;
            var article = vm.Article;

            // The start text is set before queuing and reset as soon as the task is queued.
            // Progress during the download reaches ProgressText through the IFileProgress methods,
            // because this view model is handed to the FamilyLibraryService.
            ProgressText = global::Languages.Language.GetLang("LANG_START_DOWNLOADING");

            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                Document doc = ui.ActiveUIDocument.Document;
                IRevitCommandData data = new RevitIdlingCommandData(doc);
                FamilyLibraryService familyLibrary = GetFamilyLibraryEntry(data);
                RevitElementTypeSyncManager matcher = new RevitElementTypeSyncManager(this.ArticleAttributeConfiguration);
                RevitTaskExecutor.ExecuteInTransaction(global::Languages.Language.GetLang("LANG_DOWNLOAD_FAMILY_FROM_GALTENIX"), transaction =>
                {
                    // This check runs inside the transaction, so an invalid sync type throws
                    // before any download happens.
                    this.ArticleAttributeConfiguration.KeyAttributeDefinition.ExternalAttributeDefinition.ThrowIfInvalidSystemFamilySyncType();
                    IEnumerable<Element> newFamily;
                    // A failed download or import rolls back the transaction and leaves the
                    // document unchanged.
                    if (!familyLibrary.DownloadAndImportFamilyFile(article, out newFamily))
                    {
                        transaction.RollBack();
                        return;
                    }

                    Article[] articlesInList = new[] { article };
                    List<RevitElementType> typesInFile = newFamily.Select(x => new RevitElementType(x)).AsList();
                    // The one article is matched against the types imported from the file. If none
                    // is linked yet and the file holds any type, the article's key data is written
                    // into the first type, which links it.
                    var match = matcher.Match(articlesInList, typesInFile);
                    // if only the article is not yet linked, just do this
                    if (match.LinkedCount == 0 && typesInFile.Any())
                    {
                        matcher.WriteKeyData(article, typesInFile.First());
                    }
                }, data);

                // The refresh comes after the transaction so the list shows the imported family.
                RefreshCommand.Execute(null);
            }, this);

            ProgressText = string.Empty;
        }

        private FamilyLibraryService GetFamilyLibraryEntry(IRevitCommandData data)
        {
            // Each call builds a new SQL executer with ErrorHandling.Handle, and the service
            // reports progress and errors back to this view model.
            var connection = new SqlExecuter(ErrorHandling.Handle);
            var familyLibrary = new FamilyLibraryService(data, this.ArticleAttributeConfiguration, connection, this.messageBoxService, this);
            return familyLibrary;
        }

        /// <summary>
        /// Saves the family file to galteNix.
        /// </summary>
        /// <param name="param">piece of equipment</param>
        public void SaveFamily(object param)
        {
            var occ = (TRowViewModel)param;

            // The check runs before queuing, so a row without a type in the current document
            // throws at once and nothing is queued.
            if (!occ.TypeIdsInCurrentDocument.Any())
            {
                throw new System.ApplicationException("There are no corresponding family symbols in current document.");
            }

            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                Document doc = ui.ActiveUIDocument.Document;
                IRevitCommandData data = new RevitIdlingCommandData(doc);
                FamilyLibraryService familyLibrary = GetFamilyLibraryEntry(data);

                // The first type of the row in the current document is uploaded together with the
                // row's article; no transaction is opened for this.
                var symbol = (ElementType)doc.GetElement(occ.TypeIdsInCurrentDocument.First().UniqueId);

                this.ArticleAttributeConfiguration.KeyAttributeDefinition.ExternalAttributeDefinition.ThrowIfInvalidSystemFamilySyncType();
                if (!familyLibrary.UploadFamilyFile(symbol, occ.Article))
                {
                    // A failed upload shows a warning box through ReportError.
                    ReportError("Failed to upload family file");
                }
            }, this, global::Languages.Language.GetLang("LANG_SAVING_FAMILY"));
        }

        protected IEnumerable<RevitEquipmentListEntry> GetRevitEquipment(SpatialElement room, IRevitCommandData data)
        {
            // The default equipment categories of the host document are the starting point of the
            // search.
            IList<Category> categories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);

            // In ShowGroupedInstances mode the model group category is removed, so group elements
            // are left out and only their member instances are listed.
            if (this.ShowModelGroups == ShowModelGroupOption.ShowGroupedInstances)
            {
                Category groupCat = data.Document.Settings.Categories[BuiltInCategory.OST_IOSModelGroups];
                categories = groupCat != null ? categories.Where(c => c.Id != groupCat.Id).AsList() : categories;
            }

            var instances = room.FamilyInstances(categories);
            // Null from the room query is passed through to the caller as null.
            if (null == instances)
            {
                return null;
            }

            if (this.LookForFamiliesInLinkedModels)
            {
                // Every placement of every linked model is searched with that model's own default
                // categories and its link transform. For example, one linked file placed twice
                // contributes its elements twice.
                var linkedData = LinkedModelsManager.GetAllLinkedDocumentInstances(data);
                foreach (var item in linkedData)
                {
                    var linkCategories = RevitExternalArticleAttributeManager.GetDefaultCategories(item.Document);
                    // The room configuration's external key definition tells the room query which
                    // value identifies the room inside the linked document.
                    IAttributeConfigurationExtended selectedRoomConfig = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
                    var attributeDefinition =
                        selectedRoomConfig.ExternalAttributeKeyDefinition;
                    foreach (LinkedModelInstanceData linkedInstance in item.Instances)
                        instances = instances.Concat(room.FamilyInstances(linkCategories,
                            attributeDefinition,
                            item.Document,
                            linkedInstance.LinkTransform));
                }
            }

            // Nested family instances, those with a SuperComponent, are dropped when the flag is
            // true, so only their hosts stay in the list.
            if (this.hideNestedFamilies == true)
            {
                instances = instances.Where(x => !IsNested(x));
            }

            // In ShowGroups mode only elements that are not members of a model group remain.
            if (this.ShowModelGroups == ShowModelGroupOption.ShowGroups)
            {
                instances = instances.Where(e => e.GroupId.Equals(ElementId.InvalidElementId));
            }

            // group by type
            IEnumerable<RevitEquipmentListEntry> result = instances.GroupBy(
                element => element.GetElementType(),
                element => element,
                (element, elements) =>
                {
                    // Materialising the group means Instances and the Document lookup use the same
                    // list instead of enumerating the group twice.
                    elements = elements.AsList();
                    return new RevitEquipmentListEntry
                    {
                        Type = element as ElementType,
                        Instances = elements,
                        Document = elements.First().Document
                    };
                },
                new ElementParameterComparer(
                    this.ArticleAttributeConfiguration.ExternalAttributeKeyDefinition));

            // Keys that are not ElementType give a null Type and are dropped.
            return result.Where(e => e.Type != null);
        }

        protected IEnumerable<Article> GetGaltenixArticles(IEnumerable<RevitEquipmentListEntry> modelEquipment, IEnumerable<IAmPlannedOccurrence> occurrences)
        {
            // The key value is read in the document of the first instance, so types from linked
            // models are read from their own document. The sequence is lazy and is evaluated when
            // the base lookup enumerates it.
            IEnumerable<object> filterValues = modelEquipment.Where(element => null != element.Type).Select(element =>
                 {
                     Document typeDoc = element.Instances.First().Document;
                     return RevitUtils.GetElementValue(
                         typeDoc, element.Type,
                         this.ArticleAttributeConfiguration.ExternalAttributeKeyDefinition)
                         .Value;
                 });

            return base.GetGaltenixArticles(filterValues, occurrences);
        }

        /// <summary>
        /// Returns a configuration that should be used for instance sync.
        /// </summary>
        protected IAttributeConfigurationExtended GetConfigurationToUse(IRevitCommandData data)
        {
            IOccurrenceAttributeConfigurationBuilder builder =
                Torvoza.Galtenix.Revit.Classes.OccurrenceAttributeConfigurationBuilder.GetBuilderRead();
            var attributeManager =
                new RevitExternalInstanceAttributeManager(data);

            // Instance configurations split into base configurations without an ApplicableTo
            // limitation and limited ones that apply to a subset of categories.
            var instanceConfigs = GetAllInstanceConfigs().ToList();

            IAttributeConfigurationExtended baseConfig;
            // Without a single-sync selection the builder picks the last used or default among the
            // unlimited configurations; First throws if it returns none.
            if (null == this.singleSyncSyncAttributeConfigurationSelection)
            {
                baseConfig = builder.GetLastUsedOrDefaultBaseConfigurations(
                    instanceConfigs
                        .Where(config => !config.HasApplicableToLimitation)).First();
            }
            else
            {
                baseConfig = this.singleSyncSyncAttributeConfigurationSelection.BaseConfig;
            }

            IEnumerable<IAttributeConfigurationPersisted> limitedConfigs = instanceConfigs
                .Where(config => config.HasApplicableToLimitation).ToList();

            // With no limited configuration there is nothing to merge, and the base configuration
            // is used as it is.
            if (!limitedConfigs.Any())
            {
                return baseConfig;
            }

            var mergeCandidates = new List<IAttributeConfigurationExtended> { baseConfig };
            // User-chosen category configurations are added only when the single-sync selection
            // has a category override. Null entries and unlimited ones are skipped.
            IEnumerable<IAttributeConfigurationPersisted> userSelectedCategory = this.singleSyncSyncAttributeConfigurationSelection?.HasCategoryConfigOverride != true ?
                new List<IAttributeConfigurationPersisted>() : this.singleSyncSyncAttributeConfigurationSelection.SelectedAttributeConfigurations.Where(config => config?.HasApplicableToLimitation ?? false);
            var mergedConfigurationSelector = this.categoryConfigurationGroupFactory.Create();
            // Each group contributes its current configuration if it is a sub-configuration, and
            // Union removes duplicates. For example, base B with limited L1 and L2 in one group
            // whose current choice is L1 merges [B, L1].
            var configurationGroups = mergedConfigurationSelector.Build(limitedConfigs);
            var limitedConfigObjects = configurationGroups.Select(g => g.GetCurrentConfigurationIfSubConfig())
                .Where(c => c != null).Union(userSelectedCategory).ToList();
            if (limitedConfigObjects.Any())
            {
                mergeCandidates.AddRange(limitedConfigObjects);
                return builder.MergeConfigs(mergeCandidates, attributeManager);
            }

            // Limited configurations exist but none is current and none was picked by the user, so
            // the base configuration is returned unmerged.
            return baseConfig;
        }

        private IEnumerable<IAttributeConfigurationPersisted> GetAllInstanceConfigs()
        {
            // The first call loads from the repository; later calls return the same sequence.
            return this.allInstanceConfigs ?? (this.allInstanceConfigs = this.occurrenceAttributeConfigurationRepository.LoadAttributeConfigurations());
        }

        /// <summary>
        /// <see cref="Torvoza.Galtenix.ViewModel.EquipmentListViewModel.AddToGaltenix"/>
        /// </summary>
        public override void AddToGaltenix(object param)
        {
            var vm = (TRowViewModel)param;

            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                var doc = ui.ActiveUIDocument.Document;
                var data = new RevitIdlingCommandData(doc);
                RevitTaskExecutor.ExecuteInTransaction(global::Languages.Language.GetLang("LANG_ADD_ITEM_TO_GALTENIX"), transaction =>
                {
                    bool isNewArticle = false;

                    // A row without an article first gets a new article; declining the dialog
                    // rolls back the transaction and ends the task.
                    if (null == vm.Article)
                    {
                        // Create an new article if the user confirmed it and sync all default attributes to it
                        isNewArticle = true;
                        var newArticleViewModel = new NewArticleViewModel(new DbItemMapperBuilder<ArticleLevel>(), new Desktop.Common.DefaultClassificationTreeWidgetBoldManager(), this.classificationEntryColumnBuilderFactory, this.itemPropertyMapperFactory, this.listExporter);
                        Frontend.WPF.Dialogs.DialogServiceBase.CommonDialogService.ShowDialog<NewArticleView>(this, newArticleViewModel);
                        if (newArticleViewModel.DialogResult)
                        {
                            // The new article is tied to the row's first type in the current
                            // document.
                            var symbol = (ElementType)doc.GetElement(vm.TypeIdsInCurrentDocument.First().UniqueId);
                            // The callback writes the article's key data into the Revit type and
                            // syncs its item data. If writing the key fails, it rolls back the
                            // transaction and returns an error result.
                            Func<Article, Result<Article>> matchInto = article =>
                            {
                                var attributeManager = new RevitArticleSyncManager(this.ArticleAttributeConfiguration);
                                var externalArticle = new RevitArticle(symbol);
                                // The type shared parameters must exist on the type's category
                                // before the key data can be written.
                                this.ArticleAttributeConfiguration.CreateTypeSharedParameters(symbol.Category, doc);
                                if (!attributeManager.WriteKeyData(article, externalArticle))
                                {
                                    transaction.RollBack();
                                    return Result<Article>.Error(global::Languages.Language.GetLang("LANG_FAILED_TO_SYNC_ITEM"));
                                }
                                attributeManager.SyncItemData(article, externalArticle, true, true, false);
                                return Result<Article>.OK(article);
                            };

                            // The key provider reads the family and type name of the chosen type
                            // through a dedicated attribute definition.
                            Func<string> keyProvider = () =>
                            new FamilySymbolAndTypeNameAttributeDefinition2(data.Document)
                            .GetValueFrom(symbol).Value as string;
                            // The article is created with the dialog's level, responsibility and
                            // the two number-giving classifications. A result without a value
                            // throws with the creation error appended.
                            var newArticle = this.PlannedArticleStorage.NewArticle(newArticleViewModel.SelectedLevel.Id, newArticleViewModel.SelectedResponsibility, new[] { newArticleViewModel.SelectedItemNumberGivingClassification, newArticleViewModel.SelectedSystemNumberGivingClassification }, matchInto, keyProvider);
                            if (false == newArticle.HasValue)
                            {
                                throw new Frontend.Infrastructure.GaltenixException(global::Languages.Language.GetLang("LANG_FAILED_TO_CREATE_NEW_ITEM") + ". " + newArticle.Exception + "\n");
                            }

                            // The row now carries the new article, so the sync below finds a
                            // matched article for it.
                            vm.SetGaltenixInfo(newArticle.Value);
                        }
                        else
                        {
                            transaction.RollBack();
                            return;
                        }
                    }

                    // The preview is skipped only for a new article, because the user has just
                    // confirmed it. A false result (no instance configuration, or the preview
                    // declined) rolls back and refreshes the list.
                    if (false == SyncEquipmentInTransaction(new[] { vm }, SyncOccurrencesModes.MatchInModelAndGaltenix | SyncOccurrencesModes.UpdateGaltenix | SyncOccurrencesModes.MatchByUniqueIdAndDisciplienCodeOnlyIfInModelOrNew | SyncOccurrencesModes.CreateNewOccurrencesEvenIfRoomIsNotModeled | SyncOccurrencesModes.Split, data, isNewArticle))
                    {
                        transaction.RollBack();
                        RefreshCommand.Execute(null);
                    }
                }, data);
            }, this);
        }

        /// <summary>
        /// Switches to the attribute configuration selection window.
        /// </summary>
        /// <param name="param">not used</param>
        public void SelectUniqueRoomAttributeConfiguration(object param)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(o =>
            {
                // The list shown depends on whether the current unique-room configuration is of
                // the space type; a null configuration counts as a room configuration.
                ShowConfigOptions configOption = UniqueRoomAttributeConfiguration?.Type == SpaceAttributeConfigurationBuilder.TYPE
                    ? ShowConfigOptions.ShowSpaceAttributeConfigs
                    : ShowConfigOptions.ShowUniqueRoomAttributeConfigs;
                var data = new RevitIdlingCommandData(o.ActiveUIDocument.Document);
                var attributeConfigurationSelectionViewModel =
                    new AttributeConfigurationSelectionViewModel(
                        data, configOption, this.grouper,
                        this.categorySelectionRegistryPersister.Value, this.attributeConfigurationFactory.Value,
                        ProjectBase.CurrentInstance.CurrentUser, this.configEditorViewModelFactory,
                        ProjectBase.CurrentInstance.Cache);
                Frontend.WPF.Dialogs.DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, attributeConfigurationSelectionViewModel);
                IAttributeConfigurationPersisted configuration;
                // The same test picks which list the selection is read from, so the dialog and the
                // result stay consistent.
                if (UniqueRoomAttributeConfiguration?.Type == SpaceAttributeConfigurationBuilder.TYPE)
                {
                    configuration = attributeConfigurationSelectionViewModel.SpaceAttributeConfigs.SelectedConfiguration
                    ?.Configuration;
                }
                else
                {
                    configuration = attributeConfigurationSelectionViewModel.RoomAttributeConfigs.SelectedConfiguration
                    ?.Configuration;
                }
                
                // Unlike the instance and article selections, no selection is not an error: the
                // configuration simply becomes null.
                if (!ReferenceEquals(UniqueRoomAttributeConfiguration, configuration))
                {
                    UniqueRoomAttributeConfiguration = configuration;
                    OnPropertyChanged("UniqueRoomAttributeConfiguration");
                }
            }, this);
        }

        /// <summary>
        /// Switches to the attribute configuration selection window.
        /// </summary>
        /// <param name="param">not used</param>
        public void SelectStandardRoomAttributeConfiguration(object param)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                // The configuration list shown and read follows whether the current standard-room
                // configuration is a space configuration.
                ShowConfigOptions configOption = StandardRoomAttributeConfiguration?.Type == SpaceStandardRoomAttributeConfigurationBuilder.TYPE
                   ? ShowConfigOptions.ShowStandardSpaceAttributeConfigs
                   : ShowConfigOptions.ShowStandardRoomAttributeConfigs;
                var data = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                var attributeConfigurationSelectionViewModel =
                    new AttributeConfigurationSelectionViewModel(
                        data, configOption, this.grouper,
                        this.categorySelectionRegistryPersister.Value, this.attributeConfigurationFactory.Value,
                        ProjectBase.CurrentInstance.CurrentUser, this.configEditorViewModelFactory,
                        ProjectBase.CurrentInstance.Cache);
                Frontend.WPF.Dialogs.DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, attributeConfigurationSelectionViewModel);
                IAttributeConfigurationPersisted configuration;
                if (StandardRoomAttributeConfiguration?.Type == SpaceStandardRoomAttributeConfigurationBuilder.TYPE)
                {
                    configuration = attributeConfigurationSelectionViewModel.StandardSpaceAttributeConfigs.SelectedConfiguration
                    ?.Configuration;
                }
                else
                {
                    configuration = attributeConfigurationSelectionViewModel.StandardRoomAttributeConfigs.SelectedConfiguration
                    ?.Configuration;
                }
                   
                // A null or unchanged selection is handled as in the unique-room case, with a
                // notification raised only when the reference changes.
                if (!ReferenceEquals(StandardRoomAttributeConfiguration, configuration))
                {
                    StandardRoomAttributeConfiguration = configuration;
                    OnPropertyChanged("StandardRoomAttributeConfiguration");
                }
            }, this);
        }

        /// <summary>
        /// Switches to the article configuration selection window.
        /// </summary>
        /// <param name="param">not used</param>
        public void SelectArticleAttributeConfiguration(object param)
        {
            // EnqueueOneTimeTask is used and not simply executed so this work item will run after 
            // the current item that has posted it (the window will be closed first).
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                // The data wrapper and dialog view model are built inside the task from the active
                // document.
                var data = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                var attributeConfigurationSelectionViewModel =
                    new AttributeConfigurationSelectionViewModel(
                        data, ShowConfigOptions.ShowArticleAttributeConfigs, this.grouper,
                        this.categorySelectionRegistryPersister.Value, this.attributeConfigurationFactory.Value,
                        ProjectBase.CurrentInstance.CurrentUser, this.configEditorViewModelFactory,
                        ProjectBase.CurrentInstance.Cache);
                Frontend.WPF.Dialogs.DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, attributeConfigurationSelectionViewModel);
                AttributeConfigurationSelectionOption newConf =
                    attributeConfigurationSelectionViewModel.ArticleAttributeConfigs.SelectedConfiguration;

                // As with the instance configuration, no selection shows an error and closes the
                // list window.
                if (newConf == null)
                {
                    Frontend.WPF.Dialogs.DialogServiceBase.CommonDialogService.ShowMessageBox(this,
                        global::Languages.Language.GetLang("LANG_NO_VALID_ATTRIBUTE_CONFIGURATION_FOUND_INSTRUCTION"),
                        global::Languages.Language.GetLang("LANG_ERROR"),
                        MessageBoxButton.OK, MessageBoxImage.Error);
                    Close();
                    return;
                }

                // A changed article configuration is used by later linking, family loading, key
                // reading and article creation.
                if (!ReferenceEquals(ArticleAttributeConfiguration, newConf.Configuration))
                {
                    ArticleAttributeConfiguration = newConf.Configuration;
                    OnPropertyChanged("ArticleAttributeConfiguration");
                }
            }, this);
        }

        /// <summary>
        /// Whether we have to explicitly show an error if checking for changes fail.
        /// Implementation of <see cref="Revit.Classes.IFlagChanges"/>
        /// </summary>
        public void ShowError()
        {
            //do nothing
        }

        /// <summary>
        /// <see cref="IFileProgress.ReportError(string)"/>
        /// </summary>
        /// <param name="message">message</param>
        public void ReportError(string message)
        {
            // Shown with a warning icon under the localised error title.
            MessageBox.Show(message, global::Languages.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// <see cref="IFileProgress.ReportError(string, string)"/>
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="details">details</param>
        public void ReportError(string message, string details)
        {
            // The details go into the expandable part of a Revit task dialog, below the main
            // instruction.
            var tdlg = new TaskDialog(global::Languages.Language.GetLang("LANG_ERROR"))
            {
                MainInstruction = message,
                ExpandedContent = details,
            };
            tdlg.Show();
        }

        public void ProgressChanged(int progress)
        {
            // Both numbers pass through FormatByteSize and are joined by the localised "of". For
            // example, after SetProgressRange(2000), ProgressChanged(500) shows the formatted 500
            // of the formatted 2000.
            ProgressText = ("{0} " + global::Languages.Language.GetLang("LANG_OF") + " {1}").FormatWith(FileSystemHelper.FormatByteSize(progress), FileSystemHelper.FormatByteSize(progressRange));
        }

        public void SetProgressRange(int range)
        {
            // Only stores the range; the text changes on the next ProgressChanged.
            progressRange = range;
        }

        public void SetTaskExecuting(string message)
        {
            // Shows the task message as the progress text.
            ProgressText = message;
        }

        public void SetTaskFinished()
        {
            // Clears the progress text once the task is finished.
            ProgressText = "";
        }

        /// <summary>
        /// Builds a matched aggregated occurrence based on Revit instances of a given family and galteNix occurrences.
        /// </summary>
        /// <param name="rowVM">Row in the equipment list in the specified Revit document and its corresponding equipment from the galteNix database, if any.</param>
        /// <param name="data">A wrapper containing the Revit context.</param>
        /// <param name="instanceConfig">Instance occurrence configuration.</param>
        /// <param name="getMergedConfigImpl">Indicates whether part of the configuration should depend on the article and room (which are not known here) as well.</param>
        public IMatchedAggregatedOccurrence<RevitInstance> GetMatchedInstances(
            EquipmentViewModelBase rowVM,
            ModelProxy data,
            IAttributeConfigurationExtended instanceConfig,
            ICanGetMergedCondigurationForCategory getMergedConfigImpl)
        {
            // Instances the model proxy cannot resolve are dropped. A row without occurrences is
            // matched against an empty list, so all its instances end up unmatched.
            var instances = rowVM.Instances.Select(instanceRead => data.Retrieve(instanceRead))
                .Where(x => x.HasValue).Select(x => x.Value).ToList();
            var occurrences = null != rowVM.Occurrences ? rowVM.Occurrences.Occurrences.ToList() : new List<IAmPlannedOccurrence>();

            // A new matcher is built for each row with the current split-by-system option, so
            // option changes take effect on the next sync.
            var occurrenceByInstanceMatcher = this.buildOccurrenceMatcher(instanceConfig, getMergedConfigImpl, SplitBySystemMembership);

            List<IMatchedGroupOfInstances<RevitInstance, IAmPlannedOccurrence>> matchOccurrences = occurrenceByInstanceMatcher
                .MatchGroupOfOccurrences(instances, occurrences,
                out IEnumerable<RevitInstance> unmatchedInstances, out IEnumerable<IAmPlannedOccurrence> unmatchedOccurrences).ToList();              
            // The matched groups and both unmatched sets are returned together, and the preview
            // and sync count from them.
            return new MatchedAggregatedOccurrence<RevitInstance>(matchOccurrences)
            {
                UnmatchedInstances = unmatchedInstances,
                UnmatchedOccurrences = unmatchedOccurrences
            };
        }

        protected DbFamilyFileManager GetFamilyFileManager()
        {
            // The executer here gets default(ErrorHandling), unlike GetFamilyLibraryEntry, which
            // passes ErrorHandling.Handle.
            return new DbFamilyFileManager(new ArticleFileService(new DbItemBuilder<ArticleFile>(new ArticleFileMapper(), new SqlExecuter(default(ErrorHandling))), LegacyItemPropertyMapperFactory.Instance), this.messageBoxService, this.filePersisterServiceFactory.Value);
        }

        private void OpenCategoryDialog(IRevitCommandData data)
        {
            // Opens the family category selector as a modal dialog owned by this view model.
            FamilyCategorySelectorViewModel vm = new FamilyCategorySelectorViewModel(data);
            Frontend.WPF.Dialogs.DialogServiceBase.CommonDialogService.ShowDialog<MultipleSelectorWindow>(this, vm);
        }

        private bool IsNested(Element element)
        {
            // Only family instances can be nested; any other element counts as not nested.
            FamilyInstance instance = element as FamilyInstance;
            if (null == instance)
            {
                return false;
            }

            return null != instance.SuperComponent;
        }

        private void SyncAllModelCommandExecute(object o)
        {
            // Pushes galteNix data into the model for all filtered rows. Unlike the data sync,
            // this run never adds the Split flag.
            this.SyncEquipment(Equipment.OfType<TRowViewModel>().Where(item => SelectedItemFilter.Show(item)),
                SyncOccurrencesModes.SyncData | SyncOccurrencesModes.UpdateModel |
                SyncOccurrencesModes.MatchByUniqueIdAndDisciplienCodeOnlyIfInModelOrNew |
                SyncOccurrencesModes.MatchInModelAndGaltenix |
                (SolveAmbiguityOnDataSync ? SyncOccurrencesModes.SolvingAmbiguities : SyncOccurrencesModes.None),
                "Update Items placed in the model");
        }
    }
}
