/*
 * Drives a WPF list of equipment rows that pairs planned occurrences with Revit family instances
 * and types, and carries the commands that act on those rows. Most commands hand their work to
 * GaltenixRevitPlugin.EnqueueOneTimeTask or RevitTaskExecutor.ExecuteInTransaction, so the Revit
 * API is reached inside those callbacks through the active UI document. The sync commands funnel
 * into SyncEquipmentInTransaction, which groups rows by room and by article, matches instances to
 * occurrences, asks the user to confirm a preview and then runs SyncInstancesMethod. Attribute
 * configurations picked in dialogs, the cached instance configuration list and the single-sync
 * selection are shared state that GetConfigurationToUse and BuildMergedConfigurationSelector read
 * at sync time. Several display and sync options are persisted through Registry and cached in
 * nullable fields after their first read.
 */
using System;
using System.Runtime.CompilerServices;
using Desktop.Common.Files;
using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure.Commands;
using Torvoza.Galtenix.ViewModel;
using Torvoza.Galtenix.Classes;
using System.Windows;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Addins;
using System.Windows.Input;
using AddIns;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Domain.Services.Files;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.WPF.Dialogs;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Integration.Concepts;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel;
using Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.Revit.ArticleSync;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance;
using Torvoza.Galtenix.Revit.Classes.CategoryConfiguration;
using Torvoza.Galtenix.Revit.ComponentLinking.Services;
using Torvoza.Galtenix.Revit.FamilyManagment;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.Revit.Wrappers;
using GaltenixAppModel = Torvoza.Galtenix.Classes.ProjectBase;
using ArticleObj = Domain.Article;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Language = Torvoza.Galtenix.Language.Language;

    /// <summary>
    /// View model for the FFE options form and form to browse Revit-eqiupment.
    /// </summary>
    public abstract class EquipmentListViewModel<TRowViewModel> : Torvoza.Galtenix.ViewModel.EquipmentListViewModel, Infrastructure.FileServices.IFileProgress, ITaskOwner
        where TRowViewModel : EquipmentViewModelBase, IEquipmentViewModel<TRowViewModel>
    {
        /// <summary>
        /// Supplies the current instance and article attribute configurations; it is asked again on
        /// every sync for the article configuration, so a change made elsewhere is picked up then.
        /// </summary>
        private readonly IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider;
        private readonly Torvoza.Galtenix.Addins.Syncing.IOccurrenceCategoryAttributeConfigurationProvider categoryAttributeConfigurationProvider;
        private readonly Torvoza.Galtenix.Addins.Syncing.IOccurrenceAttributeConfigurationRepository occurrenceAttributeConfigurationRepository;
        /// <summary>
        /// Factory for the occurrence storage, called in SyncEquipmentInTransaction with the merged
        /// all-categories configuration and the current LoadOccurrencesFilter; the same delegate is
        /// also handed to the base constructor.
        /// </summary>
        private readonly Func<Integration.Concepts.IAttributeConfiguration, Torvoza.Galtenix.Classes.LoadOccurrencesFilter, Torvoza.Galtenix.Classes.IStorageAnyOccurrence> getOccurrenceServiceProvider;
        /// <summary>
        /// Factory for the in-model occurrence storage; its result is shared by the
        /// SyncInstancesMethod and the SyncOccurrencesHelper of one sync run.
        /// </summary>
        private readonly Func<Integration.Concepts.IAttributeConfiguration, Torvoza.Galtenix.Addins.IPlannedOccurrenceStorageInModel> getOccurrenceServiceProviderInModel;
        /// <summary>
        /// Builds the occurrence syncer from a configuration selector and a flag;
        /// SyncEquipmentInTransaction passes options.UpdateGaltenix as that flag.
        /// </summary>
        private readonly Func<Torvoza.Galtenix.Addins.Syncing.ICanGetMergedCondigurationForCategory, bool, Torvoza.Galtenix.Addins.OccurrenceSync.IAddonOccurrenceSyncer<Torvoza.Galtenix.Revit.Classes.RevitInstance>> getOccurrenceSyncer;
        private readonly IInjectionFactory<IColumnBuilder<Domain.ClassificationEntry>> classificationEntryColumnBuilderFactory;
        private readonly IInjectionFactory<IColumnBuilder<Domain.Article>> articleColumnBuilderFactory;
        private readonly IInjectionFactory<IColumnBuilder> externalOnlyColumnBuilderFactory;
        private readonly Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory;
        private readonly Lazy<Torvoza.Galtenix.Addins.Syncing.ICategorySelectionRegistryPersister> categorySelectionRegistryPersister;
        private readonly Lazy<Integration.Concepts.Configurations.IAttributeConfigurationFactory> attributeConfigurationFactory;
        /// <summary>
        /// Builds the matcher that GetMatchedInstances uses to pair a row's resolved Revit
        /// instances with its planned occurrences; a new matcher is built per row.
        /// </summary>
        private readonly Func<Integration.Concepts.IAttributeConfigurationExtended, Torvoza.Galtenix.Addins.Syncing.ICanGetMergedCondigurationForCategory, Torvoza.Galtenix.Addins.OccurrenceSync.Model.ICanMatchOccurrences<Torvoza.Galtenix.Revit.Classes.RevitInstance>> buildOccurrenceMatcher;
        /// <summary>
        /// These nullable fields cache registry-backed settings: null means "not read yet", so the
        /// registry is read once on first access and the setter keeps cache and registry in step.
        /// </summary>
        private bool? lookForFamiliesInLinkedModels;
        private bool? showInModelOnSelection;
        private bool? splitOnDataSync;
        private bool? solveAmbiguityOnDataSync;
        /// <summary>
        /// Cache for GetAllInstanceConfigs; once loaded from the repository it is reused for the
        /// lifetime of this view model and is not reloaded.
        /// </summary>
        private IEnumerable<Integration.Concepts.Configurations.IAttributeConfigurationPersisted> allInstanceConfigs;

        // View state
        public string FilterLabel
        {
            // Localized label text, looked up on every get rather than stored.
            get { return Language.GetLang("LANG_REVIT_FILTER"); }
        }

        public IAttributeConfigurationExtended StandardRoomAttributeConfiguration { get; protected set; }

        public DelegateCommand OpenCategoryDialogCommand { get; set; }            
        /// <summary>
        /// A new array on each get with the three ShowModelGroupOption values offered to the view,
        /// in the order shown.
        /// </summary>
        public IEnumerable<ShowModelGroupOption> ShowModelGroupOptions { get { return new[] { ShowModelGroupOption.ShowAll, ShowModelGroupOption.ShowGroups, ShowModelGroupOption.ShowGroupedInstances }; } }

        /// <summary>
        /// Total size reported by SetProgressRange; ProgressChanged uses it as the "of" part of the
        /// progress text.
        /// </summary>
        private int progressRange;

        private DelegateCommand syncAllDataCommand;

        /// <summary>
        /// Gets the SyncAllDataCommand.
        /// </summary>
        public DelegateCommand SyncAllDataCommand
        {
            get
            {
                // Created on first access and then reused, so the flag expressions inside the
                // lambda are evaluated on each execution, not when the command is built.
                if (syncAllDataCommand == null)
                {
                    // Works on every TRowViewModel row that SelectedItemFilter shows. It always
                    // fills missing values and updates rooms; it adds SplitIndividualValues and
                    // the ambiguity flag from the two registry options, and includes
                    // DeleteOccurrances plus AddNewOccurrances only when the current user's
                    // EquipmentRights, cast to int, is 2 or lower. The command can execute as soon
                    // as the list holds any TRowViewModel row.
                    syncAllDataCommand = new RevitDelegateCommand((o) => SyncEquipment(Equipment.OfType<TRowViewModel>().Where((item) => SelectedItemFilter.Show(item)), SyncOccurrencesModes.FillMissingValues | SyncOccurrencesModes.UpdateWithRoomInRevit | (SplitOnDataSync ? SyncOccurrencesModes.SplitIndividualValues : SyncOccurrencesModes.Default) | (SolveAmbiguityOnDataSync ? SyncOccurrencesModes.SolveOccuranceDistributionAmbiguety : SyncOccurrencesModes.Default) | ((int)GaltenixAppModel.CurrentInstance.CurrentUser.EquipmentRights <= 2 ? SyncOccurrencesModes.DeleteOccurrances | SyncOccurrencesModes.AddNewOccurrances : SyncOccurrencesModes.Default), "Synchronize equipment data with galteNix"), (p) => Equipment.OfType<TRowViewModel>().Any());
                }
                return syncAllDataCommand;
            }
        }

        public DelegateCommand AddEquipmentCommand { get; set; }

        public DelegateCommand PlaceEquipmentCommand { get; set; }

        public DelegateCommand DeleteEquipmentCommand { get; set; }

        public DelegateCommand LinkArticleCommand { get; set; }

        public DelegateCommand LoadFamilyCommand { get; set; }

        public DelegateCommand SaveFamilyCommand { get; set; }

        private DelegateCommand selectInstanceAttributeConfigurationCommand;

        public override DelegateCommand SelectInstanceAttributeConfigurationCommand
        {
            get
            {
                if (selectInstanceAttributeConfigurationCommand == null)
                {
                    // The dialog work is queued as a one-time task so it runs with a live
                    // UIApplication; the command itself only enqueues.
                    selectInstanceAttributeConfigurationCommand = new RevitDelegateCommand(o =>
                    {
                        GaltenixRevitPlugin.EnqueueOneTimeTask(new Action<UIApplication>(ui =>
                        {
                            var data = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                            // The selection dialog is limited to occurrence attribute
                            // configurations and shares the grouper, persister, factory and cache
                            // with the other configuration pickers in this class.
                            var viewModel = new AttributeConfigurationSelectionViewModel(data, ShowConfigOptions.ShowOccurrenceAttributeConfigs, this.grouper, this.categorySelectionRegistryPersister.Value, this.attributeConfigurationFactory.Value, GaltenixAppModel.CurrentInstance.CurrentUser, this.configEditorViewModelFactory, GaltenixAppModel.CurrentInstance.Cache);

                            DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, viewModel);
                            var instanceConfig = viewModel.OccurrenceAttributeConfigs.SelectedConfiguration;
                            // No selected configuration after the dialog is treated as fatal for
                            // this form: the user is told and the view model closes.
                            if (instanceConfig == null)
                            {
                                DialogServiceBase.CommonDialogService.ShowMessageBox(this, Language.GetLang("LANG_NO_VALID_ATTRIBUTE_CONFIGURATION_FOUND_INSTRUCTION"), Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Hand);
                                Close();
                                return;
                            }
                            // The reference check avoids raising PropertyChanged when the dialog
                            // returns the configuration already in use.
                            if(!ReferenceEquals(InstanceAttributeConfiguration, instanceConfig.Configuration))
                            {
                                InstanceAttributeConfiguration = instanceConfig.Configuration;
                                OnPropertyChanged("InstanceAttributeConfiguration");
                            }

                            // The single-sync selection is rebuilt every time: the chosen instance
                            // configuration first, joined by Union with the current choice of each
                            // sub-configuration option that has one, so duplicates collapse.
                            // GetConfigurationToUse and BuildMergedConfigurationSelector read it
                            // at the next sync.
                            singleSyncAtrSyncAttributeConfigurationSelection = new Torvoza.Galtenix.Addins.Syncing.SingleSyncAttributeConfigurationSelection(new List<Integration.Concepts.Configurations.IAttributeConfigurationPersisted>() { instanceConfig.Configuration }.Union(viewModel.OccurrenceAttributeConfigs.SubAttributeConfigurations.Where((option) => option?.CurrentSelectionOption != null).Select((options) => options.CurrentSelectionOption.Configuration)));
                        }), this);
                    });
                }
                return selectInstanceAttributeConfigurationCommand;
            }
        }

        /// <summary>
        /// Gets or sets whether instances in linked models are included.
        /// </summary>
        public bool LookForFamiliesInLinkedModels
        {
            get
            {
                // The assignment inside ?? stores the registry value in the cache before .Value is
                // taken, so later gets skip the registry.
                return this.lookForFamiliesInLinkedModels ?? (this.lookForFamiliesInLinkedModels = Registry.ReadBoolean(Registry.Key.FFEOptionsLookInLinkedModels)).Value;
            }
            set
            {
                // Cache and registry are both written, keeping the next read consistent without a
                // registry round trip.
                this.lookForFamiliesInLinkedModels = value;
                Registry.WriteBoolean(Registry.Key.FFEOptionsLookInLinkedModels, value);
            }
        }
        /// <summary>
        /// Gets or sets ShowInModelOnSelection.
        /// </summary>
        public bool ShowInModelOnSelection
        {
            get
            {
                // Unlike the other flags this one is read with ReadBooleanDefaultTrue, so it reads
                // as true when the registry holds no value.
                return this.showInModelOnSelection ?? (this.showInModelOnSelection = Registry.ReadBooleanDefaultTrue(Registry.Key.ShowInModelOnSelection)).Value;
            }
            set
            {
                this.showInModelOnSelection = value;
                Registry.WriteBoolean(Registry.Key.ShowInModelOnSelection, value);
            }
        }

        /// <summary>
        /// Gets or sets ShowModelGroup.
        /// </summary>
        public ShowModelGroupOption ShowModelGroups
        {
            get
            {
                // Not cached: the registry string is parsed on every get. Enum.Parse accepts both
                // a member name, which the setter writes, and a numeric string, so the default "0"
                // maps to the member whose value is 0.
                return (ShowModelGroupOption)Enum.Parse(typeof(ShowModelGroupOption), Registry.ReadString(Registry.Key.ShowModelgroups, "0"));
            }
            set
            {
                // Stores the member name, which the getter's Enum.Parse reads back.
                Registry.WriteString(Registry.Key.ShowModelgroups, value.ToString());
            }
        }

        public bool SplitOnDataSync
        {
            get
            {
                // Read from the Split key; feeds SplitIndividualValues into the data sync and
                // planned-update commands.
                return this.splitOnDataSync ?? (this.splitOnDataSync = Registry.ReadBoolean(Registry.Key.Split)).Value;
            }
            set
            {
                this.splitOnDataSync = value;
                Registry.WriteBoolean(Registry.Key.Split, value);
            }
        }

        public bool SolveAmbiguityOnDataSync
        {
            get
            {
                // Backed by the MatchOccurrencesRandomly key; when true the sync commands add
                // SolveOccuranceDistributionAmbiguety to their mode.
                return this.solveAmbiguityOnDataSync ?? (this.solveAmbiguityOnDataSync = Registry.ReadBoolean(Registry.Key.MatchOccurrencesRandomly)).Value;
            }
            set
            {
                this.solveAmbiguityOnDataSync = value;
                Registry.WriteBoolean(Registry.Key.MatchOccurrencesRandomly, value);
            }
        }

        private DelegateCommand updateGaltenixCommand;

        /// <summary>
        /// Gets the UpdateGaltenixCommand.
        /// </summary>
        public override DelegateCommand UpdateGaltenixCommand
        {
            get
            {
                if (updateGaltenixCommand == null)
                {
                    // Syncs only the row passed as the parameter, in the direction that deletes,
                    // updates and adds occurrences with UpdateGaltenix and SyncWithToBeDrawn set;
                    // split and ambiguity flags come from the registry options. No CanExecute is
                    // given.
                    updateGaltenixCommand = new RevitDelegateCommand((param) => SyncEquipment(new[] { (EquipmentViewModelBase)param }, SyncOccurrencesModes.DeleteOccurrances | SyncOccurrencesModes.UpdateGaltenix | SyncOccurrencesModes.AddNewOccurrances | SyncOccurrencesModes.UpdateWithRoomInRevit | SyncOccurrencesModes.SyncWithToBeDrawn | (SplitOnDataSync ? SyncOccurrencesModes.SplitIndividualValues : SyncOccurrencesModes.Default) | (SolveAmbiguityOnDataSync ? SyncOccurrencesModes.SolveOccuranceDistributionAmbiguety : SyncOccurrencesModes.Default), "Update Items planned in galteNix"));
                }
                return updateGaltenixCommand;
            }
        }

        private DelegateCommand updateAllModelCommand;
        /// <summary>
        /// Gets the UpdateAllModelCommand.
        /// </summary>
        public DelegateCommand UpdateAllModelCommand
        {
            get
            {
                if (updateAllModelCommand == null)
                {
                    // Targets the visible rows with UpdateModel and AddNewOccurrances. CanExecute
                    // is true when some row can add missing equipment, or some row with an article
                    // can be deleted from Revit; the flags on the execute side do not include a
                    // delete flag.
                    updateAllModelCommand = new RevitDelegateCommand((o) => SyncEquipment(Equipment.OfType<TRowViewModel>().Where((item) => SelectedItemFilter.Show(item)), SyncOccurrencesModes.FillMissingValues | SyncOccurrencesModes.UpdateModel | SyncOccurrencesModes.AddNewOccurrances | SyncOccurrencesModes.UpdateWithRoomInRevit | (SolveAmbiguityOnDataSync ? SyncOccurrencesModes.SolveOccuranceDistributionAmbiguety : SyncOccurrencesModes.Default), "Update Items placed in the model"), (p) => Equipment.OfType<TRowViewModel>().Any((vm) => vm.CanAddMissingEquipment) || Equipment.OfType<TRowViewModel>().Any((vm) => vm.Article != null && vm.CanDeleteFromRevit));
                }
                return updateAllModelCommand;
            }
        }
        /// <summary>
        /// Localized text shown for UpdateAllModelCommand.
        /// </summary>
        public override string UpdateAllModelCommandLabel
        {
            get { return Language.GetLang("LANG_UPDATE_REVIT"); }
        }

        protected override Registry.IKey RegKeyArticleResponsibility
        {
            // The key is prefixed with "revitplugin-", so the value this override returns differs
            // from the plain ArticleResponsibility key.
            get { return Registry.Key.ArticleResponsibility.WithPrefix("revitplugin-"); }
        }

        /// <summary>
        /// Set only by SelectInstanceAttributeConfigurationCommand; while null,
        /// GetConfigurationToUse falls back to the last used or default base configuration and
        /// ignores user overrides.
        /// </summary>
        private Torvoza.Galtenix.Addins.Syncing.SingleSyncAttributeConfigurationSelection singleSyncAtrSyncAttributeConfigurationSelection;
        /// <summary>
        /// Shared with every AttributeConfigurationSelectionViewModel this class opens.
        /// </summary>
        private readonly Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration.IAttributeConfigurationGrouper grouper;
        private readonly Lazy<IFilePersisterServiceFactory> filePersisterServiceFactory;
        private readonly IInjectionFactory<Torvoza.Galtenix.Addins.Syncing.IItemCategoryAttributeConfigurationProvider> mergedConfigProvider;
        private readonly IInjectionFactory<Torvoza.Galtenix.Addins.Syncing.ICategoryConfigurationGroupFactory> categoryConfigurationGroupFactory;
        /// <summary>
        /// Created anew for each LinkArticle call through Create.
        /// </summary>
        private readonly IInjectionFactory<Torvoza.Galtenix.Revit.RevitServices.IDocumentCategoryCache> categoryCache;

        /// <summary>
        /// ViewModel for equipment list.
        /// </summary>
        protected EquipmentListViewModel(
            IRevitCommandData data,
           IAttributeConfigurationExtended articleAttributeConfiguration,
            IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider,
            Torvoza.Galtenix.Addins.Syncing.IOccurrenceCategoryAttributeConfigurationProvider categoryAttributeConfigurationProvider,
           Torvoza.Galtenix.Addins.Syncing.IOccurrenceAttributeConfigurationRepository occurrenceAttributeConfigurationRepository,
            Func<Integration.Concepts.IAttributeConfiguration, Torvoza.Galtenix.Classes.LoadOccurrencesFilter, Torvoza.Galtenix.Classes.IStorageAnyOccurrence> getOccurrenceServiceProvider,
            Func<Integration.Concepts.IAttributeConfiguration, Torvoza.Galtenix.Addins.IPlannedOccurrenceStorageInModel> getOccurrenceServiceProviderInModel,
            Func<Torvoza.Galtenix.Addins.Syncing.ICanGetMergedCondigurationForCategory, bool, Torvoza.Galtenix.Addins.OccurrenceSync.IAddonOccurrenceSyncer<Torvoza.Galtenix.Revit.Classes.RevitInstance>> getOccurrenceSyncer,
            IInjectionFactory<IColumnBuilder<Domain.ClassificationEntry>> classificationEntryColumnBuilderFactory,
            IInjectionFactory<IColumnBuilder<Domain.Article>> articleColumnBuilderFactory,
            IInjectionFactory<IColumnBuilder> externalOnlyColumnBuilderFactory,
            Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory,
            Lazy<Torvoza.Galtenix.Addins.Syncing.ICategorySelectionRegistryPersister> categorySelectionRegistryPersister,
            Lazy<Integration.Concepts.Configurations.IAttributeConfigurationFactory> attributeConfigurationFactory,
            Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration.IAttributeConfigurationGrouper attributeConfigurationGrouper,
            Lazy<IFilePersisterServiceFactory> filePersisterServiceFactory,
            IInjectionFactory<Torvoza.Galtenix.Addins.Syncing.IItemCategoryAttributeConfigurationProvider> mergedConfigProvider,
            IInjectionFactory<Torvoza.Galtenix.Addins.Syncing.ICategoryConfigurationGroupFactory> categoryConfigurationGroupFactory,
            IInjectionFactory<Torvoza.Galtenix.Revit.RevitServices.IDocumentCategoryCache> categoryCache,
            Func<Integration.Concepts.IAttributeConfigurationExtended, Torvoza.Galtenix.Addins.Syncing.ICanGetMergedCondigurationForCategory, Torvoza.Galtenix.Addins.OccurrenceSync.Model.ICanMatchOccurrences<Torvoza.Galtenix.Revit.Classes.RevitInstance>> buildOccurrenceMatcher) : base(getOccurrenceServiceProvider)
        {
            // The article configuration comes in ready-made, while the instance configuration is
            // looked up from the document wrapped in RevitCommandDataWrapper.
            this.ArticleAttributeConfiguration = articleAttributeConfiguration;
            // Taken once here; afterwards only SelectInstanceAttributeConfigurationCommand
            // replaces it, and SyncEquipmentInTransaction refuses to run while it is null.
            this.InstanceAttributeConfiguration = defaultAttributeConfigurationProvider.GetCurrentOccurrenceAttributeConfiguration(new RevitCommandDataWrapper(data));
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
            // Every command below is a RevitDelegateCommand bound to a method of this class; the
            // ones that touch the model enqueue their own Revit work.
            this.SelectUniqueRoomAttributeConfigurationCommand = new RevitDelegateCommand(SelectUniqueRoomAttributeConfiguration);
            this.SelectStandardRoomAttributeConfigurationCommand = new RevitDelegateCommand(SelectStandardRoomAttributeConfiguration);
            this.SelectArticleAttributeConfigurationCommand = new RevitDelegateCommand(SelectArticleAttributeConfiguration);
            this.AddToGaltenixCommand = new RevitDelegateCommand(AddToGaltenix);
            this.DeleteFromGaltenixCommand = new RevitDelegateCommand(DeleteFromGaltenix);
            this.ToggleOptionsCommand = new RevitDelegateCommand((o) => this.ToggleOptions(true));
            this.ToggleOptionsCommandCancel = new RevitDelegateCommand((o) => this.ToggleOptions(false));
            this.SelectEquipmentCommand = new RevitDelegateCommand(SelectEquipment);
            this.OpenEquipmentListInGaltenixCommand = new RevitDelegateCommand(OpenEquipmentListInGaltenix);
            DeleteEquipmentCommand = new RevitDelegateCommand(DeleteEquipment);
            // Adds the planned data of one row to the model: missing values are filled, the model
            // is updated, new occurrences are added and rooms are updated.
            AddEquipmentCommand = new RevitDelegateCommand(p =>
            {
                var item = (EquipmentViewModelBase)p;
                SyncEquipment(new[] { item }, SyncOccurrencesModes.FillMissingValues | SyncOccurrencesModes.UpdateModel | SyncOccurrencesModes.AddNewOccurrances | SyncOccurrencesModes.UpdateWithRoomInRevit, "Add galteNix Equipment");
            });
            LinkArticleCommand = new RevitDelegateCommand(LinkArticle);
            PlaceEquipmentCommand = new RevitDelegateCommand(PlaceEquipment);
            LoadFamilyCommand = new RevitDelegateCommand(LoadFamily);
            SaveFamilyCommand = new RevitDelegateCommand(SaveFamily);

            // IsCanceling is raised around the work and CanExecute is re-queried twice, so the
            // command is disabled while queued tasks owned by this view model are cancelled and
            // the list and progress text are cleared.
            this.CancelCommand = new RevitDelegateCommand(o =>
            {
                IsCanceling = true;
                CancelCommand.RaiseCanExecuteChanged();
                GaltenixRevitPlugin.CancelAllOneTimeTasks(this);
                Equipment.Clear();
                ProgressText = string.Empty;
                IsCanceling = false;
                CancelCommand.RaiseCanExecuteChanged();
            }, p => { return !IsCanceling; });

            // The category dialog is opened from a one-time task so it gets the active document
            // through RevitIdlingCommandData.
            OpenCategoryDialogCommand = new RevitDelegateCommand(o =>
           {
               GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
               {
                   this.OpenCategoryDialog(new RevitIdlingCommandData(ui.ActiveUIDocument.Document));
               }, this);
           });
            // The Revit-related parts of the view are shown for this view model.
            RevitVisibility = Visibility.Visible;
            this.grouper = attributeConfigurationGrouper;
            this.filePersisterServiceFactory = filePersisterServiceFactory;
            this.mergedConfigProvider = mergedConfigProvider;
            this.categoryConfigurationGroupFactory = categoryConfigurationGroupFactory;
            this.categoryCache = categoryCache;
            this.buildOccurrenceMatcher = buildOccurrenceMatcher;
        }

        /// <summary>
        /// Exposes the repository that GetAllInstanceConfigs loads from, for derived classes.
        /// </summary>
        protected Torvoza.Galtenix.Addins.Syncing.IOccurrenceAttributeConfigurationRepository Repository
        {
            get
            {
                return this.occurrenceAttributeConfigurationRepository;
            }
        }

        /// <summary>
        /// Open Revit-element in the Revit model when pressing the button with an eye in the table.
        /// </summary>
        public override void SelectEquipment(object param)
        {
            // The parameter must be a TRowViewModel; the cast throws otherwise.
            var vm = (TRowViewModel)param;

            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                // Only instances whose document is not linked are selected, because the selection
                // works on the active document's elements.
                ModelInterface.SelectElementsInModel(vm.Instances.Where(x => !x.InDocument.IsLinkedDocument).Select(x => x.UniqueId), ui.ActiveUIDocument);
                // Zooming to the room happens only when the selection ended up non-empty, e.g. a
                // row whose instances all live in linked models gets no zoom.
                if(ui.ActiveUIDocument.Selection.GetElementIds() != null && ui.ActiveUIDocument.Selection.GetElementIds().Count > 0)
                {
                    ModelInterface.ZoomOnElementInModel(vm.RevitRoomId, ui.ActiveUIDocument);
                }
            }, this);
        }

        /// <summary>
        /// Like UpdateGaltenixCommand but for all visible rows, with a translated transaction name.
        /// </summary>
        protected override void UpdateAllGaltenix(IEnumerable<Torvoza.Galtenix.ViewModel.EquipmentViewModel> equipment)
        {
            // Like UpdateGaltenixCommand but for all visible rows, with a translated transaction
            // name.
            SyncEquipment(equipment.OfType<EquipmentViewModelBase>().Where((item) => SelectedItemFilter.Show(item)), SyncOccurrencesModes.DeleteOccurrances | SyncOccurrencesModes.UpdateGaltenix | SyncOccurrencesModes.AddNewOccurrances | SyncOccurrencesModes.UpdateWithRoomInRevit | SyncOccurrencesModes.SyncWithToBeDrawn | (SplitOnDataSync ? SyncOccurrencesModes.SplitIndividualValues : SyncOccurrencesModes.Default) | (SolveAmbiguityOnDataSync ? SyncOccurrencesModes.SolveOccuranceDistributionAmbiguety : SyncOccurrencesModes.Default), Language.GetLang("LANG_UPDATE_ITEMS_PLANNED_IN_GALTENIX"));
        }

        /// <summary>
        /// Wraps the sync in one named transaction; what SyncEquipmentInTransaction returns is not
        /// used here.
        /// </summary>
        protected void SyncEquipment(IEnumerable<EquipmentViewModelBase> equipment, SyncOccurrencesModes syncMode, string transactionName)
        {
            RevitTaskExecutor.ExecuteInTransaction(transactionName, data =>
            {
                SyncEquipmentInTransaction(equipment, syncMode, data);
            }, this);
        }

        /// <summary>
        /// Combines the per-category provider, the optional single-sync selection, the cached
        /// instance configs and a read builder; one selector is shared by matching and by the
        /// syncer in a run.
        /// </summary>
        protected MergedConfigurationSelector BuildMergedConfigurationSelector(IRevitCommandData data)
        {
            return new MergedConfigurationSelector(this.categoryAttributeConfigurationProvider, Maybe.AThingOrNull(this.singleSyncAtrSyncAttributeConfigurationSelection), GetAllInstanceConfigs(), OccurrenceAttributeConfigurationBuilder.GetBuilderRead(), new RevitExternalInstanceAttributeManager(data));
        }

        /// <summary>
        /// Returns false when no instance configuration is set or the user declines the preview;
        /// otherwise true, including runs that report exceptions. AddToGaltenix relies on the false
        /// case to roll back. skipPreview suppresses the confirmation.
        /// </summary>
        private bool SyncEquipmentInTransaction(IEnumerable<EquipmentViewModelBase> equipment, SyncOccurrencesModes syncMode, IRevitCommandData data, bool skipPreview = false)
        {
            if (InstanceAttributeConfiguration == null)
            {
                DialogServiceBase.CommonDialogService.ShowMessageBox(this, Language.GetLang("LANG_NO_VALID_ATTRIBUTE_CONFIGURATION_FOUND_INSTRUCTION"), Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Hand);
                // Make sure not start a sync with an invalid configuration
                return false;
            }
            // Merged configuration for all categories, used for shared parameters and both
            // storages below.
            var allCategoriesConfig = GetConfigurationToUse(data);
            // SyncOptions takes the mode flags plus current configurations and the hide settings
            // from the list, so the syncer sees the same filters as the grid.
            var options = new SyncOptions(syncMode)
            {
                SelectedInstanceConfig = InstanceAttributeConfiguration,
                SelectedArticleConfig = defaultAttributeConfigurationProvider.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(data)),
                SelectedRoomConfig = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data),
                AllCategoriesConfig = allCategoriesConfig,
                AllInstanceConfigurations = GetAllInstanceConfigs(),
                HideNotToBeModeled = this.HideNotToBeModeled,
                HideSubFFE = this.HideSubFFE,
                SingleSyncAttributeConfigurationSelection = this.singleSyncAtrSyncAttributeConfigurationSelection
            };

            var configSelector = BuildMergedConfigurationSelector(data);
            // One proxy for the whole run resolves type and instance references, including linked
            // models when LookForFamiliesInLinkedModels is on.
            var modelProxy = ModelProxy.Create(data, LookForFamiliesInLinkedModels);

            // Collects the distinct Revit categories touched by the run, compared by Id; shared
            // instance parameters are created for each before syncing.
            var categories = new List<Category>();
            var matchedAndUnmatchedInstancesAndOccurrencesInRooms = new List<MatchedInstancesInRoomContainer<RevitInstance, RevitArticle, RevitSpatialElement>>();


            // Rows without a planned room or a Revit room id are left out, and rows are grouped by
            // the planned room's Id. The Revit room is taken from the first row of each group, so
            // rows of one planned room are assumed to point at the same Revit room.
            foreach (var rowsInRoom in equipment.Where(row => row.GaltenixRoom != null && row.RevitRoomId != null).GroupBy(row => row.GaltenixRoom.Id))
            {
                var revitSpatialElement = (data.Document.GetElement(rowsInRoom.First().RevitRoomId) as SpatialElement);
                // The room id may not resolve to a SpatialElement in the active document; the
                // whole room group is then skipped.
                if (revitSpatialElement == null)
                {
                    continue;
                }

                var linkedRoom = new Integration.Concepts.LinkedItemBase<RevitSpatialElement, Domain.AbstractRoom>
                {
                    GaltenixItem = rowsInRoom.First().GaltenixRoom,
                    State = LinkedItemStates.Loaded,
                    ExternalElement = new RevitSpatialElement(revitSpatialElement)
                };

                var instacesAndOccurrencesByArticle = new List<MatchedArticleInstancesContainer<RevitInstance, RevitArticle>>();

                // Only rows with an article and at least one type id take part in matching; they
                // are grouped by article Id, e.g. three rows of article 7 in one room become one
                // group.
                foreach (var rowsForArticle in rowsInRoom.Where(row => row.Article != null && row.TypeIds != null && row.TypeIds.Any()).GroupBy(row => row.Article.Id))
                {
                    var rowVMAsIenumerable = rowsForArticle;
                    // The Revit type is resolved from the first type id of the first row; when
                    // that fails the whole article group is skipped.
                    var revitArticle = modelProxy.Retrieve(rowVMAsIenumerable.First().TypeIds.First());

                    if (!revitArticle.HasValue)
                    {
                        continue;
                    }

                    // Linear check against the list keeps each category once.
                    if (categories.All(category => category.Id != revitArticle.Value.RevitElement.Category.Id))
                    {
                        categories.Add(revitArticle.Value.RevitElement.Category);
                    }

                    // One linked article is shared by every row of the group, so each row's
                    // container below points to the same linked item.
                    var linkedArticle = new Integration.Concepts.LinkedItemBase<RevitArticle, Domain.Article>
                    {
                        GaltenixItem = rowVMAsIenumerable.First().Article,
                        State = LinkedItemStates.Loaded,
                        ExternalElement = revitArticle.Value
                    };


                    foreach (var rowVM in rowVMAsIenumerable)
                    {
                        // Each row is matched separately with the current instance configuration
                        // and the shared selector.
                        var matchedOccurrencesAndInstances = GetMatchedInstances(rowVM, modelProxy, InstanceAttributeConfiguration, configSelector);

                        instacesAndOccurrencesByArticle.Add(new MatchedArticleInstancesContainer<RevitInstance, RevitArticle>(linkedArticle, matchedOccurrencesAndInstances));

                        // Instances may belong to types of other categories than the article's
                        // resolved type, so their categories are added too, again skipping ids
                        // already present.
                        var newArticlesDuringSyncForMatchedInstances = matchedOccurrencesAndInstances.MatchedInstances.Select(instance => instance.ElementType.RevitElement.Category).Where(newCategory => categories.All(category => category.Id != newCategory.Id)).ToList();
                        categories.AddRange(newArticlesDuringSyncForMatchedInstances);
                    }
                }

                // Besides matched articles, the room container carries two optional parts chosen
                // by flags: instances of rows without an article only when AddInfo is set, grouped
                // by type; and, only when SyncWithToBeDrawn is set, occurrences of rows that have
                // an article, no type ids and ToBeDrawn, grouped by article with rows lacking an
                // occurrence list dropped.
                var matchedContainer = new MatchedInstancesByArticleContainer<RevitInstance, RevitArticle>(instacesAndOccurrencesByArticle)
                {
                    InstancesOfUnmatchedArticles = syncMode.HasFlag(SyncOccurrencesModes.AddInfo) ? rowsInRoom.Where(row => row.Article == null).Select(row => GroupInstancesByArticle(row, modelProxy)).SelectMany((groups) => groups) : Enumerable.Empty<InstancesGroupedByArticle<RevitInstance, RevitArticle>>(),
                    OccurrencesOfUnmatchedArticles = syncMode.HasFlag(SyncOccurrencesModes.SyncWithToBeDrawn) ?
                    rowsInRoom.Where(row => row.TypeIds == null || !row.TypeIds.Any()).Where(row => row.Article != null)
                    .Where(row => row.ToBeDrawn)
                    .GroupBy(row => row.Article)
                    .Select((groupOfOccurrences) => new OccurrencesGroupedByArticle(groupOfOccurrences.Key, groupOfOccurrences.Where(rowVM => rowVM.Occurrences != null && rowVM.Occurrences.Occurrences != null).SelectMany(rowVM => rowVM.Occurrences.Occurrences))) : Enumerable.Empty<OccurrencesGroupedByArticle>()
                };

                // A room with nothing matched and nothing unmatched adds no container, so the
                // syncer never sees empty rooms.
                if (matchedContainer.MatchedArticlesContent.Any() || matchedContainer.InstancesOfUnmatchedArticles.Any() || matchedContainer.OccurrencesOfUnmatchedArticles.Any())
                {
                    matchedAndUnmatchedInstancesAndOccurrencesInRooms.Add(new MatchedInstancesInRoomContainer<RevitInstance, RevitArticle, RevitSpatialElement>(linkedRoom, matchedContainer));
                }
            }

            // Callers that already asked the user, such as the new-item path in AddToGaltenix,
            // skip the confirmation so the user is not asked twice.
            if (!skipPreview)
            {
                // The preview counts per room what would change: matched content is added as is,
                // and unmatched content is summed into one aggregate whose instance figure is a
                // count.
                var preview = new GeneralSyncInstancesPreview(syncMode);
                foreach (var container in matchedAndUnmatchedInstancesAndOccurrencesInRooms)
                {
                    container.MatchedArticlesContent.ForEach(preview.Add);

                    var unmatchedContent = new SimpleMatchedAggregatedOccurrence()
                    {
                        UnmatchedInstances = container.InstancesOfUnmatchedArticles.SelectMany((groupOfInstances) => groupOfInstances).Count(),
                        UnmatchedOccurrences = container.OccurrencesOfUnmatchedArticles.SelectMany((groupOfOccurrences) => groupOfOccurrences)
                    };

                    preview.Add(unmatchedContent);
                }

                // The question is asked only when the preview expects a change; otherwise the sync
                // proceeds silently.
                if (preview.IsChangeExpected)
                {
                    // Title follows the direction flags: UpdateGaltenix wins over UpdateModel, and
                    // a plain fixed text is used when neither is set.
                    string syncType = syncMode.HasFlag(SyncOccurrencesModes.UpdateGaltenix) ? Language.GetLang("LANG_UPDATE_GALTENIX") : syncMode.HasFlag(SyncOccurrencesModes.UpdateModel) ? Language.GetLang("LANG_UPDATE_MODEL") : "Synchronize";
                    var questionResult = DialogServiceBase.CommonDialogService.ShowMessageBox(this, string.Format(Language.GetLang("LANG_PROCEED_QUESTION"), preview), syncType, MessageBoxButton.YesNo, MessageBoxImage.Warning);

                    // Anything but Yes stops before any parameter is created or data written.
                    if (questionResult != MessageBoxResult.Yes)
                    {
                        return false;
                    }
                }
            }

            // Shared instance parameters from the merged configuration are ensured on every
            // collected category before values are written.
            categories.ForEach(c => RevitUtilsExtensions.CreateInstanceSharedParameters(allCategoriesConfig, c, data.Document));

            var storageOccurrences = getOccurrenceServiceProvider.Invoke(allCategoriesConfig, this.LoadOccurrencesFilter);
            var storageInModel = this.getOccurrenceServiceProviderInModel.Invoke(allCategoriesConfig);

            // The syncer is created for the direction given by options.UpdateGaltenix, so the same
            // configuration selector serves both directions.
            var addonOccurrenceSyncer = getOccurrenceSyncer(configSelector, options.UpdateGaltenix);
            // Combines the Revit-side methods for this document, the direction-specific syncer and
            // the in-model storage.
            var syncer = new SyncInstancesMethod<RevitInstance, RevitArticle, RevitSpatialElement>(new RevitInstancesMethodsProvider(data), addonOccurrenceSyncer, storageInModel);
            var syncOccurrencesHelper = new SyncOccurrencesHelper<RevitInstance>(storageOccurrences, storageInModel);
            // Runs the actual synchronization over all room containers built above.
            var syncResult = syncer.Synchronize(options, matchedAndUnmatchedInstancesAndOccurrencesInRooms, syncOccurrencesHelper);

            // The list is refreshed after every completed sync, before any result dialog.
            RefreshCommand.Execute(null);
            
            // Without exceptions in the result notes no summary is shown.
            if (!syncResult.ResultNotes.ContainsExceptions)
            {
                return true;
            }

            // Notes are split into three groups by ResultCategory: mismatching values, ambiguities
            // that need a decision and other decisions; each goes to its own exception note in the
            // result window.
            Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel.SyncResultViewModel.Show(syncResult.Changes, new ExceptionNote[]
                                                {
                                                    new DiscrepantValuesExceptionNote(syncResult.ResultNotes.WithFilter(t => t == ResultCategory.ValueDoesNotMatch)),
                                                    new AmbiguityExceptionNote(syncResult.ResultNotes.WithFilter(t => t == ResultCategory.NeedAmbiguityDecision)),
                                                    new GeneralErrorsExceptionNote(syncResult.ResultNotes.WithFilter(t => t == ResultCategory.OtherDecisionsNeeded))
                                                });

            return true;
        }

        /// <summary>
        /// Produces the grouping used for rows that have no article: each resolved instance is
        /// bucketed by its element type.
        /// </summary>
        private IEnumerable<InstancesGroupedByArticle<RevitInstance, RevitArticle>> GroupInstancesByArticle(EquipmentViewModelBase rowVM, ModelProxy modelProxy)
        {
            // A missing row or instance list yields no groups rather than an error.
            if (rowVM == null || rowVM.Instances == null)
            {
                return Enumerable.Empty<InstancesGroupedByArticle<RevitInstance, RevitArticle>>();
            }

            // Unresolvable instances are dropped; types are compared by UniqueId so the same type
            // reached through two wrapper objects forms one group, and each group gets a single
            // RevitArticle built from the group key.
            return rowVM.Instances.Select(instanceRead => modelProxy.Retrieve(instanceRead))
                .Where(x => x.HasValue)
                .Select(x => x.Value)
                .GroupBy(instance => (ElementType)instance.ElementType.RevitElement, new ElementTypeByUniqueIdComparer())
                .Select(groupOfInstances => new InstancesGroupedByArticle<RevitInstance, RevitArticle>(new[] { new RevitArticle(groupOfInstances.Key) }, groupOfInstances));
        }

        /// <summary>
        /// Deletes the Revit instances of a row from the current model.
        /// </summary>
        public void DeleteEquipment(object param)
        {
            // The row's instances are read when the queued task runs, not when the command is
            // clicked.
            var vm = (TRowViewModel)param;

            GaltenixRevitPlugin.EnqueueOneTimeTask(obj =>
            {
                var doc = obj.ActiveUIDocument.Document;

              
                        // Deletes only the surplus of model instances over the planned gross
                        // count, capped by how many are in the current model: e.g. total 5, gross
                        // 3, current model 4 gives min(2, 4) = 2 deletions.
                        var count = Math.Min(vm.ModelCountTotal - vm.GrossCount, vm.ModelCountCurrentModel);

                        // Linked-document instances are excluded because they cannot be deleted
                        // from the active document; the first count ids of this list are the ones
                        // removed.
                        var idList = vm.Instances.Where(x => !x.InDocument.IsLinkedDocument).Select(x => x.UniqueId).ToList();

                        Transaction transaction = RevitUtils.InitializeTransaction(doc, Language.GetLang("LANG_DELETE_GALTENIX_EQUIPMENT"));

                        transaction.Start();
                        // All deletions share one transaction; a failure on one element is
                        // reported and the loop moves on.
                        for (int c = 0; c < count; c++)
                        {

                            var element = doc.GetElement(idList[c]);

                            if (element == null)
                            {
                                MessageBox.Show(Language.GetLang("LANG_UNABLE_TO_FIND_ELEMENT_X").FormatWith(idList[c]));
                            }
                            else
                            {
                                ICollection<ElementId> ids;
                                try
                                {
                                    ids = doc.Delete(element.Id);
                                }
                                catch (Exception e)
                                {
                                    MessageBox.Show(e.Message, Language.GetLang("LANG_UNABLE_TO_DELETE_ELEMENT"));
                                    continue;
                                }

                                // The row forgets the instance only when Revit reports deleted
                                // ids.
                                if (ids != null && ids.Count > 0)
                                {
                                    vm.DeleteInstance(idList[c]);
                                }
                            }
                        }
                        // If the commit does not end as Committed, the row is left unchanged and
                        // not refreshed.
                        if (RevitUtils.CommitWithChecks(transaction, doc) != TransactionStatus.Committed)
                        {
                            return;
                        }
                        // A row with no model instances left is removed; otherwise it is refreshed
                        // in place.
                        if (vm.ModelCountTotal == 0)
                        {
                            RemoveItemFromEquipmentList(vm);
                        }
                        else
                        {
                            vm.Refresh();
                        }

                        // Deleting changes what UpdateAllModelCommand can do, so its CanExecute is
                        // re-queried.
                        UpdateAllModelCommand.RaiseCanExecuteChanged();
                
                
            }, this);
        }
        /// <summary>
        /// Open PromptForFamilyInstancePlacement in Revit.
        /// </summary>
        public void PlaceEquipment(object param)
        {
            // Uses as, so a parameter of another type makes vm null.
            var vm = param as TRowViewModel;


            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                // Placement is only attempted in a plan view; in any other view the task just
                // returns.
                if (ui.ActiveUIDocument == null || !(ui.ActiveUIDocument.ActiveView is ViewPlan))
                {
                    return;
                }

                var doc = ui.ActiveUIDocument.Document;
                // With no types of the row in the current document there is nothing to place.
                if (!vm.TypeIdsInCurrentDocument.Any())
                {
                    return;
                }

                FamilySymbol symbol;
                // With several types the user picks one by Name; ids that do not resolve to a
                // FamilySymbol are dropped from the choice first.
                if (vm.TypeIdsInCurrentDocument.Count() > 1)
                {
                    var familySymbols = vm.TypeIdsInCurrentDocument.Select(typeRead => doc.GetElement(typeRead.UniqueId) as FamilySymbol).IgnoreNulls().ToList();
                    symbol = SelectorDialog.Show(Language.GetLang("LANG_CHOOSE_WHICH_SYMBOL_TO_PLACE"), familySymbols, "Name");
                }
                else
                {
                    symbol = doc.GetElement(vm.TypeIdsInCurrentDocument.First().UniqueId) as FamilySymbol;
                }

                if (symbol != null)
                {
                    // Revit raises these exceptions when placement cannot start or the user ends
                    // it, e.g. by pressing ESC; both are only shown as a message.
                    try
                    {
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

                // Runs whether or not a symbol was placed, so counts reflect anything placed
                // before ESC.
                RefreshCommand.Execute(null);
            }, this, "Place equipment in view and press ESC to end");
        }

        /// <summary>
        /// Link data to an article.
        /// </summary>
        public void LinkArticle(object param)
        {
            // The row decides what the sync dialog starts on: its article if linked, otherwise its
            // first type in the current document.
            var occ = (TRowViewModel)param;

            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                var data = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                var config = ArticleAttributeConfigurationBuilder.GetBuilderWrite();
                var repository = new RevitExternalArticleAttributeManager(data);
                var itemConfigReadRepository = new ItemAttributeConfigurationRepository(repository, config);
                // The state provider combines article attribute values read from the document with
                // the merged per-category configuration, giving the dialog a view across
                // configurations.
                var stateProvider = new MultiConfigStateProvider(itemConfigReadRepository, this.mergedConfigProvider.Create(), this.categoryConfigurationGroupFactory.Create());
                // The view model is disposed after the modal dialog closes.
                using (var viewModel = new ArticleSyncViewModel(data, this.categoryCache.Create(), ArticleAttributeConfiguration, this.classificationEntryColumnBuilderFactory, this.articleColumnBuilderFactory, this.externalOnlyColumnBuilderFactory, this.configEditorViewModelFactory, stateProvider))
                {
                    if (occ.Article != null)
                    {
                        viewModel.SelectedArticleId = occ.Article.Id;
                    }
                    else if (occ.TypeIdsInCurrentDocument.Any())
                    {
                        var type = ui.ActiveUIDocument.Document.GetElement(occ.TypeIdsInCurrentDocument.First().UniqueId) as ElementType;

                        if (type != null)
                        {
                            viewModel.SelectedRevitFamilySymbol = type;
                        }
                    }

                    var window = new ArticleSyncWindow()
                    {
                        LoadedCommand = viewModel.LoadedCommand
                    };
                    // Shown modally; the refresh below runs once the dialog closes.
                    DialogHelper.ShowDialog(window, viewModel, true);
                }

                RefreshCommand.Execute(null);
            }, this, Language.GetLang("LANG_LINKING"));
        }

        public void LoadFamily(object param)
        {
            // The article is captured before queuing, so the download uses the row's article at
            // click time.
            var occurrence = (TRowViewModel)param;
            var article = occurrence.Article;

            ProgressText = Language.GetLang("LANG_START_DOWNLOADING");

            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                var doc = ui.ActiveUIDocument.Document;
                var data = new RevitIdlingCommandData(doc);
                var familyLibrary = GetFamilyLibraryEntry(data);
                var matcher = new RevitElementTypeSyncManager(this.ArticleAttributeConfiguration);

                // Download, import and key writing run in one transaction so a failed import can
                // be rolled back whole.
                RevitTaskExecutor.ExecuteInTransaction(Language.GetLang("LANG_DOWNLOAD_FAMILY_FROM_GALTENIX"), transaction =>
                {
                    // Throws when the article key definition is not usable for system family
                    // syncing, aborting the transaction work.
                    SystemFamilyUtils.ThrowIfInvalidSystemFamilySyncType(this.ArticleAttributeConfiguration.KeyAttributeDefinition.ExternalAttributeDefinition);

                    IEnumerable<Element> importedElements;
                    // A false result means nothing usable was imported; the transaction is rolled
                    // back and no matching is tried.
                    if(!familyLibrary.DownloadAndImportFamilyFile(article, out importedElements))
                    {
                        transaction.RollBack();
                        return;
                    }

                    var articlesToSyncWithWithFamilies = new[] { article };
                    var elementsToSyncWith = importedElements.Select(x => new RevitElementType(x)).AsList();
                    // Tries to link the downloaded article to the imported types by the article
                    // configuration.
                    var match = matcher.SyncMatch(articlesToSyncWithWithFamilies, elementsToSyncWith, false);

                    // When matching linked nothing but types were imported, the article key is
                    // written onto the first imported type so it becomes linked.
                    if (match.LinkedCount == 0 && elementsToSyncWith.Any())
                    {
                        var familySymbol = elementsToSyncWith.First();
                        matcher.WriteKeyData(article, familySymbol, null, null);
                    }
                }, data);

                RefreshCommand.Execute(null);
            }, this);

            ProgressText = string.Empty;
        }

        private FamilyLibraryService GetFamilyLibraryEntry(IRevitCommandData data)
        {
            // The SQL executer only logs errors, so database failures do not raise dialogs here.
            var sqlExecuter = new Library.SqlExecuter(Library.ErrorHandling.LogOnly);
            // This view model is passed as the progress target, so download progress arrives
            // through SetProgressRange and ProgressChanged.
            var familyLibrary = new FamilyLibraryService(data, this.ArticleAttributeConfiguration, sqlExecuter, this);
            return familyLibrary;
        }

        public void SaveFamily(object param)
        {
            var occurrence = (TRowViewModel)param;
            // Checked before queuing, so the caller gets the exception synchronously.
            if (!occurrence.TypeIdsInCurrentDocument.Any())
            {
                throw new ApplicationException("There are no corresponding family symbols in current document.");
            }

            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                var doc = ui.ActiveUIDocument.Document;
                var data = new RevitIdlingCommandData(doc);
                var familyLibrary = GetFamilyLibraryEntry(data);
                // Only the first type of the row in the current document is uploaded.
                var elementType = (ElementType)doc.GetElement(occurrence.TypeIdsInCurrentDocument.First().UniqueId);

                SystemFamilyUtils.ThrowIfInvalidSystemFamilySyncType(this.ArticleAttributeConfiguration.KeyAttributeDefinition.ExternalAttributeDefinition);

                // A failed upload is reported through ReportError rather than thrown.
                if (!familyLibrary.UploadFamilyFile(elementType, occurrence.Article))
                {
                    ReportError("Failed to upload family file");
                }

            }, this, Language.GetLang("LANG_SAVING_FAMILY"));
        }

        /// <summary>
        /// Collects family instances of the default categories in a room, optionally adds instances
        /// from linked models and groups them into one entry per type. Returns null when the room
        /// yields no instance list.
        /// </summary>
        protected IEnumerable<RevitEquipmentListEntry> GetRevitEquipment(SpatialElement room, IRevitCommandData data)
        {

            var rvtCategories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);
            // In ShowGroupedInstances mode the model group category is removed so groups
            // themselves are not listed next to their members.
            if (ShowModelGroups == ShowModelGroupOption.ShowGroupedInstances)
            {
                var groupCat = data.Document.Settings.Categories[BuiltInCategory.OST_IOSModelGroups];
                if (groupCat != null)
                {
                    rvtCategories = rvtCategories.Where(c => c.Id != groupCat.Id).AsList();
                }
            }

            var equipment = room.FamilyInstances(rvtCategories);
            if (equipment == null)
            {
                return null;
            }

            // For each linked model and each placement of it, instances are collected with that
            // placement's transform, using the room configuration's key definition to place them
            // in the room.
            if (LookForFamiliesInLinkedModels)
            {
                var linkModelInstanceList = LinkedModelsManager.GetAllLinkedDocumentInstances(data);

                foreach (var modelAndInstanceDatas in linkModelInstanceList)
                {
                    var linkCats = RevitExternalArticleAttributeManager.GetDefaultCategories(modelAndInstanceDatas.Document);
                    var roomConfigtemp = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
                    var linkCat = roomConfigtemp.ExternalAttributeKeyDefinition;
                    foreach (var instance in modelAndInstanceDatas.Instances)
                    {
                        equipment = equipment.Concat(room.FamilyInstances(linkCats, linkCat, modelAndInstanceDatas.Document, instance.LinkTransform));
                    }
                }
            }


            // In ShowGroups mode only instances not in a group are kept; grouped members are
            // hidden.
            if (ShowModelGroups == ShowModelGroupOption.ShowGroups)
            {
                equipment = equipment.Where(e => e.GroupId.Equals(ElementId.InvalidElementId));
            }

            // Instances are grouped by element type with ElementParameterComparer on the article
            // key definition, so types count as one entry when that comparer treats them as equal;
            // each entry takes its document from its first instance.
            var equipmentList = equipment.GroupBy(element => element.GetElementType(), element => element, (element, elements) =>
            {
                elements = elements.AsList();
                return new RevitEquipmentListEntry
                {
                    Type = element as ElementType,
                    Instances = elements,
                    Document = elements.First().Document
                };
            }, new ElementParameterComparer(this.ArticleAttributeConfiguration.ExternalAttributeKeyDefinition));

            // Drops entries whose key is not an ElementType.
            return equipmentList.Where(e => e.Type != null);
        }

        protected IEnumerable<ArticleObj> GetGaltenixArticles(IEnumerable<RevitEquipmentListEntry> modelEquipment, IEnumerable<IAmPlannedOccurrence> occurrences)
        {
            // One key value per entry is read from the type, using the document of the entry's
            // first instance so types from linked models are read in their own document.
            var keys = modelEquipment
                .Where(element => element.Type != null)
                .Select(element =>
                {
                    var doc = element.Instances.First().Document;
                    return RevitUtils.GetElementValue(doc, element.Type, ArticleAttributeConfiguration.ExternalAttributeKeyDefinition).Value;
                });

            return base.GetGaltenixArticles(keys, occurrences);
        }

        /// <summary>
        /// Chooses the base configuration, then merges in the sub-category configurations that
        /// apply. With no sub-category configurations, or none currently selected, the base
        /// configuration is returned unmerged.
        /// </summary>
        protected IAttributeConfigurationExtended GetConfigurationToUse(IRevitCommandData data)
        {
            var occurrenceAttributeConfigurationBuilder = OccurrenceAttributeConfigurationBuilder.GetBuilderRead();
            var externalInstanceAttributeManager = new RevitExternalInstanceAttributeManager(data);
            var configs = GetAllInstanceConfigs().ToList();

            IAttributeConfigurationExtended baseConfig;
            // A single-sync selection supplies the base; otherwise the last used or default one
            // among configurations without an applicable-to limitation is taken.
            if (this.singleSyncAtrSyncAttributeConfigurationSelection != null)
            {
                baseConfig = this.singleSyncAtrSyncAttributeConfigurationSelection.BaseConfig;
            }
            else
            {
                baseConfig = occurrenceAttributeConfigurationBuilder.GetLastUsedOrDefaultBaseConfigurations(configs.Where(config => !config.HasApplicableToLimitation)).First();
            }

            var subCategoryConfigs = configs.Where(config => config.HasApplicableToLimitation).ToList();
            if (!subCategoryConfigs.Any())
            {
                return baseConfig;
            }

            var allConfigurations = new List<IAttributeConfigurationExtended> { (baseConfig) };

            // User-selected sub-configurations count only when the selection says it overrides
            // categories; nulls and configurations without a limitation are skipped.
            IEnumerable<Integration.Concepts.Configurations.IAttributeConfigurationPersisted> userSelectedConfigs = this.singleSyncAtrSyncAttributeConfigurationSelection != null && this.singleSyncAtrSyncAttributeConfigurationSelection.HasCategoryConfigOverride ? this.singleSyncAtrSyncAttributeConfigurationSelection.SelectedAttributeConfigurations.Where(config => config != null && config.HasApplicableToLimitation) : new List<Integration.Concepts.Configurations.IAttributeConfigurationPersisted>();

            // Groups the limited configurations by category so each group can report its current
            // sub-configuration.
            var configurationGroupsForFilteringAllConfigImpl = this.categoryConfigurationGroupFactory.Create().Build(subCategoryConfigs);

            // Current sub-configurations from the groups are joined with the user's choices by
            // Union, so one chosen in both places is merged once.
            var configurationsToUse = configurationGroupsForFilteringAllConfigImpl.Select(g => g.GetCurrentConfigurationIfSubConfig()).Where(c => c != null).Union(userSelectedConfigs).ToList();

            if (configurationsToUse.Any())
            {
                allConfigurations.AddRange(configurationsToUse);
                // The base configuration is first in the list, followed by the chosen
                // sub-configurations.
                return occurrenceAttributeConfigurationBuilder.MergeConfigs(allConfigurations, externalInstanceAttributeManager);
            }

            return baseConfig;
        }

        private IEnumerable<Integration.Concepts.Configurations.IAttributeConfigurationPersisted> GetAllInstanceConfigs()
        {
            // Loads once from the repository and caches the sequence in allInstanceConfigs.
            return this.allInstanceConfigs ?? (this.allInstanceConfigs = this.occurrenceAttributeConfigurationRepository.LoadAttributeConfigurations());
        }

        public override void AddToGaltenix(object param)
        {
            var vm = (TRowViewModel)param;

            // The whole add runs in one transaction so article creation, key writing and the sync
            // roll back together.
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                var doc = ui.ActiveUIDocument.Document;
                var data = new RevitIdlingCommandData(doc);


                RevitTaskExecutor.ExecuteInTransaction(Language.GetLang("LANG_ADD_ITEM_TO_GALTENIX"), transaction =>
                {
                    // Remembers that the user has just confirmed a new article, which later
                    // suppresses the sync preview so the user is not asked twice.
                    bool hasBeenCreatedNewArticle = false;

                    if (vm.Article == null)
                    {
                        hasBeenCreatedNewArticle = true;
                        var newArticleViewModel = new Torvoza.Galtenix.ViewModel.NewArticleViewModel(new Torvoza.Galtenix.ORM.DbItemMapperBuilder<Domain.ArticleLevel>(), new Desktop.Common.DefaultClassificationTreeWidgetBoldManager(), this.classificationEntryColumnBuilderFactory);
                        DialogServiceBase.CommonDialogService.ShowDialog<NewArticleView>(this, newArticleViewModel);
                        // A cancelled new-article dialog rolls back and ends the add.
                        if (newArticleViewModel.DialogResult)
                        {
                            // The new article is tied to the row's first type in the current
                            // document.
                            var symbol = (ElementType)doc.GetElement(vm.TypeIdsInCurrentDocument.First().UniqueId);
                            // Callback used by NewArticle: it ensures type shared parameters on
                            // the type's category, writes the article key onto the type and then
                            // syncs item data. If the key cannot be written it rolls back the
                            // outer transaction and returns an error result.
                            Func<ArticleObj, Infrastructure.Syntax.Result<ArticleObj>> articleCreationImpl = (article) =>
                            {
                                var syncer = new RevitArticleSyncManager(this.ArticleAttributeConfiguration);
                                var familySymbol = new RevitArticle(symbol);

                                RevitUtilsExtensions.CreateTypeSharedParameters(this.ArticleAttributeConfiguration, symbol.Category, doc);

                                var writtenSuccessfully = syncer.WriteKeyData(article, familySymbol, null, null);
                                if (!writtenSuccessfully)
                                {
                                    transaction.RollBack();
                                    return Infrastructure.Syntax.Result<ArticleObj>.Error(Language.GetLang("LANG_FAILED_TO_SYNC_ITEM"));
                                }

                                syncer.SyncItemData(article, familySymbol);

                                return Infrastructure.Syntax.Result<ArticleObj>.OK(article);
                            };
                            // Supplies the default article title from the type's family and type
                            // name.
                            Func<string> defaultArticleTitleProvider = () =>
                            {
                                var provider = new FamilySymbolAndTypeNameAttributeDefinition2(data.Document);
                                return provider.GetValueFrom(symbol).Value as string;
                            };
                            // Creates the article at the chosen level and responsibility with the
                            // two chosen number-giving classifications, using the callbacks above.
                            var result = this.PlannedArticleStorage.NewArticle(newArticleViewModel.SelectedLevel.Id, newArticleViewModel.SelectedResponsibility, new[] { newArticleViewModel.SelectedItemNumberGivingClassification, newArticleViewModel.SelectedSystemNumberGivingClassification }, articleCreationImpl, defaultArticleTitleProvider);
                            if (!result.HasValue)
                            {
                                // Failure throws, so the transaction work ends here and the row
                                // keeps no article.
                                throw new Frontend.Infrastructure.GaltenixException(Language.GetLang("LANG_FAILED_TO_CREATE_NEW_ITEM") + ". "+ result.Exception + "\n");
                            }
                            vm.SetGaltenixInfo(result.Value);
                        }
                        else
                        {
                            transaction.RollBack();
                            return;
                        }
                    }

                    // Syncs the row toward the planned side with split values; the preview is
                    // skipped only when an article was just created.
                    var wasSyncSuccessful = SyncEquipmentInTransaction(new[] { vm }, SyncOccurrencesModes.DeleteOccurrances | SyncOccurrencesModes.UpdateGaltenix | SyncOccurrencesModes.AddNewOccurrances | SyncOccurrencesModes.UpdateWithRoomInRevit | SyncOccurrencesModes.SplitIndividualValues, data, hasBeenCreatedNewArticle);
                    // A declined preview or a missing instance configuration rolls back the
                    // transaction, also undoing a new article's key data, and refreshes the list.
                    if (!wasSyncSuccessful)
                    {
                        transaction.RollBack();
                        RefreshCommand.Execute(null);
                    }
                }, data);
            }, this);
        }

        public void SelectUniqueRoomAttributeConfiguration(object param)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(o =>
            {
                // The dialog lists space or room configurations depending on the type of the
                // current unique room configuration; room configurations are shown when none is
                // set.
                var showConfigOptions = (ShowConfigOptions)(this.UniqueRoomAttributeConfiguration?.Type == SpaceAttributeConfigurationBuilder.TYPE ? ShowConfigOptions.ShowSpaceAttributeConfigs : ShowConfigOptions.ShowRoomAttributeConfigs);
                var data = new RevitIdlingCommandData(o.ActiveUIDocument.Document);
                var viewModel = new AttributeConfigurationSelectionViewModel(data, showConfigOptions, this.grouper, this.categorySelectionRegistryPersister.Value, this.attributeConfigurationFactory.Value, GaltenixAppModel.CurrentInstance.CurrentUser, this.configEditorViewModelFactory, GaltenixAppModel.CurrentInstance.Cache);

                DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, viewModel);
                // The result is read from the list matching that choice; a null result replaces
                // the current configuration, unlike the standard-room picker.
                var config = this.UniqueRoomAttributeConfiguration?.Type == SpaceAttributeConfigurationBuilder.TYPE ? viewModel.SpaceAttributeConfigs.SelectedConfiguration?.Configuration : viewModel.RoomAttributeConfigs.SelectedConfiguration?.Configuration;
                if (!ReferenceEquals(this.UniqueRoomAttributeConfiguration, config))
                {
                    this.UniqueRoomAttributeConfiguration = config;
                    OnPropertyChanged("UniqueRoomAttributeConfiguration");
                }
            }, this);
        }

        public void SelectStandardRoomAttributeConfiguration(object param)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                // Same choice between space and room lists for standard rooms; here the current
                // configuration must not be null because its Type is read directly.
                var showConfigOptions = (ShowConfigOptions)(this.StandardRoomAttributeConfiguration.Type == SpaceStandardRoomAttributeConfigurationBuilder.TYPE ? ShowConfigOptions.ShowStandardSpaceAttributeConfigs : ShowConfigOptions.ShowStandardRoomAttributeConfigs);
                var data = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                var viewModel = new AttributeConfigurationSelectionViewModel(data, showConfigOptions, this.grouper, this.categorySelectionRegistryPersister.Value, this.attributeConfigurationFactory.Value, GaltenixAppModel.CurrentInstance.CurrentUser, this.configEditorViewModelFactory, GaltenixAppModel.CurrentInstance.Cache);

                DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, viewModel);
                var config = this.StandardRoomAttributeConfiguration.Type == SpaceStandardRoomAttributeConfigurationBuilder.TYPE ? viewModel.StandardSpaceAttributeConfigs.SelectedConfiguration?.Configuration : viewModel.StandardRoomAttributeConfigs.SelectedConfiguration?.Configuration;
                // A null result keeps the current standard room configuration.
                if (config != null && !ReferenceEquals(this.StandardRoomAttributeConfiguration, config))
                {
                    this.StandardRoomAttributeConfiguration = config;
                    OnPropertyChanged("StandardRoomAttributeConfiguration");
                }
            }, this);
        }

        public void SelectArticleAttributeConfiguration(object param)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                var data = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                var viewModel = new AttributeConfigurationSelectionViewModel(data, ShowConfigOptions.ShowArticleAttributeConfigs, this.grouper, this.categorySelectionRegistryPersister.Value, this.attributeConfigurationFactory.Value, GaltenixAppModel.CurrentInstance.CurrentUser, this.configEditorViewModelFactory, GaltenixAppModel.CurrentInstance.Cache);

                DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, viewModel);
                var config = viewModel.ArticleAttributeConfigs.SelectedConfiguration;
                // As with the instance picker, no selected configuration shows an error and closes
                // the view model.
                if (config == null)
                {
                    DialogServiceBase.CommonDialogService.ShowMessageBox(this, Language.GetLang("LANG_NO_VALID_ATTRIBUTE_CONFIGURATION_FOUND_INSTRUCTION"), Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    Close();
                    return;
                }

                if (!ReferenceEquals(this.ArticleAttributeConfiguration, config.Configuration))
                {
                    this.ArticleAttributeConfiguration = config.Configuration;
                    OnPropertyChanged("ArticleAttributeConfiguration");
                }
            }, this);
        }

        /// <summary>
        /// Only shows the category selector; nothing from the dialog is read back here.
        /// </summary>
        private void OpenCategoryDialog(IRevitCommandData data)
        {
            var categorySelectorViewModel = new FamilyCategorySelectorViewModel(data);

            DialogServiceBase.CommonDialogService.ShowDialog<MultipleSelectorWindow>(this, categorySelectorViewModel);
        }

        protected DbFamilyFileManager GetFamilyFileManager()
        {
            // Builds a file manager over a new article file service; its SQL errors go to a
            // message box and execution continues.
            return new DbFamilyFileManager(new ArticleFileService(new DbItemMapperBuilderBase<Domain.ArticleFile>(new Domain.ArticleFileMapper(), new Library.SqlExecuter(Library.ErrorHandling.WriteToMessageBoxAndContinue)), ItemPropertyMapperFactory.Instance), this.filePersisterServiceFactory.Value);
        }

        public void ShowError()
        {
        }

        public void ReportError(string message)
        {
            // Short errors use a plain message box with a warning icon.
            MessageBox.Show(message, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public void ReportError(string message, string details)
        {
            // The overload with details uses a Revit TaskDialog, placing the details in the
            // expandable section.
            TaskDialog dialog = new TaskDialog(Language.GetLang("LANG_ERROR")) { MainInstruction = message, ExpandedContent = details };
            dialog.Show();
        }

        public void ProgressChanged(int progress)
        {
            // Progress and range are both passed through FormatByteSize, giving text of the form
            // "<progress> of <range>" with the localized "of".
            ProgressText = ("{0} " + Language.GetLang("LANG_OF") + " {1}").FormatWith(FileSystemHelper.FormatByteSize(progress), FileSystemHelper.FormatByteSize(progressRange));
        }

        public void SetProgressRange(int range)
        {
            // Only stored; ProgressChanged reads it when building the text.
            progressRange = range;
        }

        public void SetTaskExecuting(string message)
        {
            ProgressText = message;
        }

        public void SetTaskFinished()
        {
            ProgressText = "";
        }

        /// <summary>
        /// Resolves the row's instances through the proxy, dropping those that cannot be found,
        /// takes the row's occurrences or an empty list, and asks a freshly built matcher to pair
        /// them. What is left unpaired on either side is kept alongside the matched groups.
        /// </summary>
        public IMatchedAggregatedOccurrence<RevitInstance> GetMatchedInstances(EquipmentViewModelBase rowVM, ModelProxy data, IAttributeConfigurationExtended instanceConfig, Torvoza.Galtenix.Addins.Syncing.ICanGetMergedCondigurationForCategory getMergedConfigImpl)
        {
            var instances = rowVM.Instances.Select(instanceRead => data.Retrieve(instanceRead)).Where(x => x.HasValue).Select(x => x.Value).ToList();
            var occurrences = rowVM.Occurrences != null ? rowVM.Occurrences.Occurrences.ToList() : new List<IAmPlannedOccurrence>();

            var addonOccurrenceSyncer = this.buildOccurrenceMatcher(instanceConfig, getMergedConfigImpl);
            var matchedGroups = addonOccurrenceSyncer.MatchGroupOfOccurrences(instances, occurrences, out IEnumerable<RevitInstance> unmatchedInstances, out IEnumerable<IAmPlannedOccurrence> unmatchedOccurrences);

            return new MatchedAggregatedOccurrence<RevitInstance>(matchedGroups.ToList())
            {
                UnmatchedInstances = unmatchedInstances,
                UnmatchedOccurrences = unmatchedOccurrences
            };
        }

        /// <summary>
        /// Compares types by UniqueId so grouping does not depend on object identity of the
        /// wrappers' Revit elements.
        /// </summary>
        private class ElementTypeByUniqueIdComparer : IEqualityComparer<ElementType>
        {
            public bool Equals(ElementType x, ElementType y)
            {
                // Two nulls are equal through ReferenceEquals; one null against a type is not.
                return ReferenceEquals(x, y) || (x != null && y != null && x.UniqueId.Equals(y.UniqueId));
            }

            public int GetHashCode(ElementType obj)
            {
                // Hashing the same UniqueId that Equals compares keeps equal types in one bucket.
                return obj.UniqueId.GetHashCode();
            }
        }
    }
}
