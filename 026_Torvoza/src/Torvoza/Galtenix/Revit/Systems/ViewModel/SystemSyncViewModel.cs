/*
 * Matches MEP systems in the open Revit model against system records in the project database, and
 * shows them in three lists: database-only records, model-only systems and linked pairs. The
 * selected discipline (mechanical, electrical or piping) supplies an attribute configuration.
 * Assigning that configuration builds a new sync manager and refills all three lists through the
 * discipline's RefreshList, which loads records, collects model systems and lets the manager match
 * them. Commands create records for model systems, link or unlink a chosen pair, and push
 * attribute data for linked pairs, each inside a Revit transaction, and some then offer to import
 * the systems' components. Selection and collection events from the lists make the commands
 * re-check whether they are enabled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

using Desktop.Common;
using Desktop.Common.Classification;
using Desktop.Common.Registry;

using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Internal;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Integration.Components.Concepts;
using Integration.Desktop;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Action = System.Action;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.ExternalCommands;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.Systems.View;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.Views;
using Desktop.Common.AttributeConfiguration;
using Torvoza.Galtenix.Addins;
using AddIns.Revit.Import.Instances;
using AddIns.Revit.Import.Instances.ContextSystem;
using Torvoza.Galtenix.Library;
using AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseCategories;
using Torvoza.Galtenix.View;
using Systems = Torvoza.Galtenix.Revit.Systems;
using Languages;
using DI = Frontend.Infrastructure.DI;
using Desktop.Common.Classification.Views;
using static Torvoza.Galtenix.Revit.GaltenixRevitPlugin;
using IAttributeConfigurationEditViewModelFactory = Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory;


namespace Torvoza.Galtenix.Revit.Systems.ViewModel
{
    using Domain = global::Domain;
    using Language = Languages.Language;
    /// <summary>
    /// Holds the three list view models, the current discipline and its configuration. Every
    /// command works through syncManager, and that field is replaced each time
    /// SelectedAttributeConfiguration is assigned, so the commands always use the manager built for
    /// the configuration on screen.
    /// </summary>
    public class SystemSyncViewModel : Frontend.WPF.ViewModel.ViewModelBase<SystemSyncWindow>
    {
        /// <summary>
        /// Command data whose Document is used for element lookups, for shared parameter creation
        /// and as the target of every transaction started here.
        /// </summary>
        private readonly IRevitCommandData data;
        private readonly ExternalCommandData commandData;
        /// <summary>
        /// Injected executor, used by the classification dialog and by SyncItems. LinkSystem,
        /// unlinking, reloading and the record queries each build their own SqlExecuter instead.
        /// </summary>
        private readonly ISqlExecuter sqlExecuter;

        /// <summary>
        /// Stays null until SelectedAttributeConfiguration is first assigned in the OnInit handler,
        /// so the link, unlink and sync commands depend on that handler having run.
        /// </summary>
        private RevitSystemSyncManager syncManager;
        /// <summary>
        /// Raised at the end of every RefreshList, because each category's OnItemsLoaded delegate
        /// is pointed at OnItemsLoaded below.
        /// </summary>
        public event Action ItemsLoaded;

        protected virtual void OnItemsLoaded()
        {
            ItemsLoaded?.Invoke();
        }

        /// <summary>
        /// Wires the list events here but leaves loading the configuration to the OnInit handler,
        /// so the lists are first filled when that handler runs and not during construction.
        /// </summary>
        public SystemSyncViewModel(IRevitCommandData data, ExternalCommandData commandData, SystemSyncWindow view, IColumnBuilder<Domain.System> columnBuilder, ISqlExecuter sqlExecuter)
            : base(view)
        {
            this.data = data;
            this.commandData = commandData;
            this.sqlExecuter = sqlExecuter;
            // The database list is given the same record query the categories use, so both read
            // the attribute set from SystemAttributesToLoad.
            GaltenixItemsList = new GaltenixItemsListViewModel(new GaltenixItemsList(), columnBuilder) { GetSystemsMethod = GetSystemsFromDb };
            GaltenixItemsList.SelectionChangedEvent += OnSelectionChangedGaltenixItems;
            ModelItemsList = new ModelItemsListViewModel(new ModelItemsList());
            ModelItemsList.SelectionChangedEvent += OnSelectionChangedModelItems;
            LinkedItemsList = new LinkedItemsListViewModel(new LinkedItemsList());
            LinkedItemsList.SelectionChangedEvent += OnSelectionChangedLinkedItems;
            // Only the linked list reports collection changes, because the enabled state of
            // SyncAllCommand depends on whether that list has any items at all.
            LinkedItemsList.CollectionChangedEvent += OnCollectionChanged;
            OnInit += () =>
            {
                // Reading SelectedSystemCategory here picks the category saved in the registry.
                // The assignment then builds syncManager and refills the lists for that category.
                SelectedAttributeConfiguration = SelectedSystemCategory.GetCurrentConfiguration(this.data);
            };
        }

        #region Commands

        private RevitDelegateCommand createInGaltenixCommand;
        /// <summary>
        /// Created lazily on first read so the command exists only once. Its enabled state is
        /// re-checked whenever the model list selection changes.
        /// </summary>
        public RevitDelegateCommand CreateInGaltenixCommand
        {
            get
            {
                return createInGaltenixCommand ?? (createInGaltenixCommand = new RevitDelegateCommand(o => CreateInGaltenixCmdExecute(), o => CreateInGaltenixCmdCanExecute));
            }
        }
        private bool CreateInGaltenixCmdCanExecute
        {
            // Requires at least one selected model system, SystemRights exactly Write, and
            // EquipmentRights anything other than ReadOnly.
            get { return ModelItemsList.Selection.Any() && ProjectBase.CurrentInstance.CurrentUser.SystemRights == PermissionLevel.Write && ProjectBase.CurrentInstance.CurrentUser.EquipmentRights != PermissionLevel.ReadOnly; }
        }
        /// <summary>
        /// Each new record must be created under a classification entry when any classification
        /// type is a system, number-giving and item classification. In that case the user picks an
        /// entry first, and every record in the batch gets that entry. With no such type, plain
        /// records are created at once. Both paths end in the same chain: create and link, then
        /// offer component import on success or show the error text on failure.
        /// </summary>
        private void CreateInGaltenixCmdExecute()
        {
            var classificationTypes = ProjectBase.CurrentInstance.Cache.Items<ClassificationType>()
                .Where(x => x.IsSystemClassification && x.IsNumberGiving && x.IsItemClassification).ToList();

            // The branch receives the rest of the work as a callback that takes a record factory.
            // This lets the dialog path run that work later, from its selection event, with the
            // same code as the direct path.
            Action<Action<Func<Result<Domain.System>>>> branch;
            if (classificationTypes.Any())
            {
                branch = createAndLinkSystems =>
                    ChooseFromClassification(classificationTypes, classification =>
                        createAndLinkSystems(() => CreateBlankSystem(classification)));
            }
            else
                branch = createAndLinkSystems => createAndLinkSystems(CreateBlankSystem);

            // The import offer is wrapped in exception handling because it runs after the
            // transaction has already been committed and the lists already moved.
            branch(createBlankSystem =>
                CreateAndLinkSystems(createBlankSystem)
                    .OnSuccess(x => CommandErrorHandling.ExecuteAndHandleException(() => SuggestImportingSystemComponents(x)))
                    .OnFailure(errorDescription => TaskDialog.Show(Language.GetLang("LANG_CREATING_SYSTEM_FAILED"), errorDescription)));
        }

        /// <summary>
        /// The callback is subscribed before the modal dialog opens, so the create-and-link work
        /// runs from inside ShowDialog when an entry is chosen. If the dialog never raises
        /// ClassificationEntrySelected, nothing is created.
        /// </summary>
        private void ChooseFromClassification(IEnumerable<ClassificationType> classificationTypes, Action<ClassificationEntry> onClassificationEntrySelected)
        {
            var dialogViewModel = new SelectClassificationEntryDialog(sqlExecuter, ProjectBase.CurrentInstance.Cache, new SelectClassificationEntryView(),
                new DefaultClassificationTreeWidgetBoldManager(), classificationTypes);
            dialogViewModel.ClassificationEntrySelected += onClassificationEntrySelected;
            DialogHelper.ShowDialog(dialogViewModel.View, dialogViewModel);
        }

        /// <summary>
        /// Handles the whole model selection in one transaction: for each system it saves a new
        /// record, links it, and keeps the record and the container as a pair. The pairs are
        /// returned as the Value side when the transaction reports success. Otherwise the Error
        /// side carries errorDescription, which holds only a failed save's message; a failed link
        /// shows its own dialog here instead.
        /// </summary>
        private Either<IEnumerable<Tuple<Domain.System, ISystemContainer>>,string> CreateAndLinkSystems(Func<Result<Domain.System>> createBlankSystem) {
            var linkedSystems = new List<Tuple<Domain.System, ISystemContainer>>();
            var errorDescription = string.Empty;
            // The undo name names the system when one is selected, for example a single system
            // "SA-01", and otherwise shows the count, for example 3.
            var description = string.Format(Language.GetLang("LANG_CREATING_IN_GALTENIX"),
                ModelItemsList.Selection.Count() == 1
                    ? string.Format(Language.GetLang("LANG_SYSTEM_STRING_VARIABLE"), ModelItemsList.Selection.First().System.Name )
                    : string.Format(Language.GetLang("LANG_SYSTEM_INTEGER_VARIABLE"), ModelItemsList.Selection.Count()));
            var transactionSucceeded = RevitTaskExecutor.ExecuteInTransaction(description, transaction =>
            {
                //Let's add required shared parameters to the selected categories.
                ModelItemsList.Selection.Select(listItem => listItem.System.Category)
                    .Distinct()
                    .ForEach(category => SelectedAttributeConfiguration.CreateInstanceSharedParameters(category, data.Document));
                foreach(var item in ModelItemsList.Selection) {
                    var systemInDb = createBlankSystem();
                    // A failed database save ends the whole batch, and its message becomes the
                    // Error side of the returned Either, so CreateInGaltenixCmdExecute shows it in
                    // a single dialog.
                    if (!systemInDb.HasValue) {
                        transaction.RollBack();
                        errorDescription = systemInDb.Exception;
                        return;
                    }
                    var systemInDB = systemInDb.Value;
                    if(!LinkSystem(item.System, systemInDB, true)){
                        transaction.RollBack();
                        TaskDialog.Show(Language.GetLang("LANG_CREATING_SYSTEM_FAILED"), string.Format(Language.GetLang("LANG_UNABLE_TO_CREATE_A_NEW_SYSTEM_IN_GALTENIX"), item.System.Name));
                        return;
                    }
                    linkedSystems.Add(new Tuple<Domain.System,ISystemContainer>(systemInDB,item));
                }
                // The lists are only moved after every item has linked, so an early return on
                // failure leaves all three lists as they were.
                linkedSystems.ForEach(tuple =>
                {
                    ModelItemsList.Remove(tuple.Item2);
                    LinkedItemsList.Add(tuple.Item2.AsLinkedTo(tuple.Item1));
                });
            },data);
            return transactionSucceeded ? Either.Value<IEnumerable<Tuple<Domain.System, ISystemContainer>>, string>(linkedSystems) : Either.Error<IEnumerable<Tuple<Domain.System, ISystemContainer>>, string>(errorDescription);
        }

        /// <summary>
        /// The new record carries only the project id before it is saved. Reloading afterwards
        /// fills in the configured attributes and the classification code and name, so the record
        /// shows them once it is in the linked list.
        /// </summary>
        private Result<Domain.System> CreateBlankSystem()
        {
            var system = new Domain.System { ProjectId = ProjectBase.CurrentInstance.Id };
            var persister = new DbItemPersister<Domain.System>();
            if (!persister.Save(system))
                return Result<Domain.System>.Error(Language.GetLang("LANG_UNABLE_TO_CREATE_A_NEW_SYSTEM"));
            ReloadSystemAttributes(system);
            return Result<Domain.System>.OK(system);
        }

        /// <summary>
        /// Sets the related classification property for the entry's own classification type before
        /// saving, so the record is stored under that entry. A failed save yields an error message
        /// that names the entry's code and name.
        /// </summary>
        private Result<Domain.System> CreateBlankSystem(ClassificationEntry selectedClassification)
        {
            var system = new Domain.System { ProjectId = ProjectBase.CurrentInstance.Id };
            var propertyMapper = LegacyItemPropertyMapperFactory.Create<Domain.System>();
            var classificationProperty = propertyMapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(selectedClassification.ClassificationType.Id);
            system.SetValue(classificationProperty, selectedClassification);
            var persister = new DbItemPersister<Domain.System>();
            if (!persister.Save(system))
                return Result<Domain.System>.Error(string.Format(Language.GetLang("LANG_UNABLE_TO_CREATE_A_NEW_SYSTEM_UNDER_THE_CLASSIFICATION"), selectedClassification.CodeAndName));
            ReloadSystemAttributes(system);
            return Result<Domain.System>.OK(system);
        }

        /// <summary>
        /// Asks once for the whole batch and uses plural wording when there is more than one pair.
        /// On Yes it imports components for the model systems, then reloads each record and
        /// refreshes the linked rows with the same Id so the changed values show. Import results
        /// are shown only when the import returned a value.
        /// </summary>
        private bool SuggestImportingSystemComponents(IEnumerable<Tuple<Domain.System,ISystemContainer>> linkedSystems)
        {
            linkedSystems = linkedSystems.EnumeratedAndVerified("linkedSystems");
            var dialogResult = TaskDialog.Show(Language.GetLang("LANG_IMPORT_COMPONENTS"),
                string.Format(Language.GetLang("LANG_DO_YOU_WANT_TO_IMPORT_COMPONENTS_THAT_BELONG_TO"), linkedSystems.Count() > 1 ? Language.GetLang("LANG_THESE_SYSTEMS_LOW_CASE") : Language.GetLang("LANG_THIS_SYSTEM_LOW_CASE")),
                TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No);
            if (dialogResult == TaskDialogResult.Yes)
            {
                var resultMaybe = ImportSystemComponents(linkedSystems.Select(x => x.Item2.System));
                linkedSystems.ForEach(linkedSystem =>
                {
                    ReloadSystemAttributes(linkedSystem.Item1);
                    LinkedItemsList.ListItems.Where(x => x.GaltenixItem.Id == linkedSystem.Item1.Id)
                        .ForEach(x => x.Refresh());
                });
                if (resultMaybe.HasValue)
                    new ImportResultPresenter().ShowImportResult(Language.GetLang("LANG_IMPORTING_SYSTEMS_AND_COMPONENTS"), resultMaybe.Value.Results, resultMaybe.Value.Failures);
            }
            return true; //Transaction is already committed, no need to roll back.
        }

        /// <summary>
        /// The loader is given no family instances and only the chosen systems. Each group in its
        /// current selection becomes one import entry: the group's base equipment, no
        /// classification entry, and the group's systems. The discipline and configuration are
        /// passed on only when the selected category has a known discipline; otherwise Unknown and
        /// null are passed.
        /// </summary>
        private Maybe<ImportResult> ImportSystemComponents(IEnumerable<MEPSystem> selectedSystems)
        {
            // Materialised once so that the loader's callback returns the same fixed list every
            // time it is called.
            var localSelectedSystems = selectedSystems.ToList();
            var service = new ModelledScopeLoader(() => Enumerable.Empty<FamilyInstance>(), () => localSelectedSystems);
            var initialSelection = service.GetCurrentSelection().Select(c => Tuple.Create(c.BaseEquipment.Take(x => x.Occurrence), Maybe<ClassificationEntry>.Nothing, c.Systems.Select(s => s.System).ToList())).ToList();
            var settings = Discipline.Unknown;
            IAttributeConfigurationExtended selectedConfig = null;
            if (SelectedSystemCategory != null && SelectedSystemCategory.Discipline != Discipline.Unknown)
            {
                settings = SelectedSystemCategory.Discipline;
                selectedConfig = SelectedAttributeConfiguration;
            }
            var process = new ImportSystemsAndComponents();
            return process.ImportChosenSystems(initialSelection.Select(x => new ModelledSystemGroupWithBaseComponentWithClassification { ModelledBaseComponent = x.Item1, ClassificationEntry = x.Item2, ModelledSystems = x.Item3 }), data, selectedConfig, settings);
        }

        /// <summary>
        /// Builds a fresh mapper and reloads into the given object exactly the attributes from
        /// SystemAttributesToLoad, so the result follows the current configuration.
        /// </summary>
        private void ReloadSystemAttributes(Domain.System systemInDb)
        {
            var mapperBuilder = new SystemMapperBuilder(DbItemMapperManager.GetInstance<Domain.System>(), new SqlExecuter(), ProjectBase.CurrentInstance);
            mapperBuilder.Reload(systemInDb, SystemAttributesToLoad());
        }
        #endregion

        #region Properties

        #region Classification-dependant handling
        private Integration.Concepts.IAttributeConfigurationExtended selectedAttributeConfiguration;
        /// <summary>
        /// The setter order matters: the sync manager must be built from the new configuration
        /// before RefreshList matches with it, and the property-changed notification comes before
        /// the lists are refilled.
        /// </summary>
        public Integration.Concepts.IAttributeConfigurationExtended SelectedAttributeConfiguration
        {
            get { return selectedAttributeConfiguration; }
            private set
            {
                selectedAttributeConfiguration = value;
                syncManager = new RevitSystemSyncManager(selectedAttributeConfiguration);
                OnPropertyChanged("SelectedAttributeConfiguration");
                SelectedSystemCategory.RefreshList(data, syncManager, GaltenixItemsList, ModelItemsList, LinkedItemsList);
            }
        }

        private ISystemCategory selectedSystemCategory;
        /// <summary>
        /// On first read, picks the category whose Discipline, as an int, equals the value stored
        /// in the registry, with Mechanical as the default. For example, a stored value equal to
        /// Electrical's number selects the electrical category.
        /// </summary>
        public ISystemCategory SelectedSystemCategory
        {
            get { return selectedSystemCategory ?? (selectedSystemCategory = SystemCategories.First(category => (int)category.Discipline == Registry.ReadInt(Registry.Key.CurrentDiscipline, (int)Discipline.Mechanical))); }

            // Assigning the same instance does nothing. Any other category loads its own current
            // configuration, which refills the lists, and then the discipline is saved so the next
            // window opens on it.
            set
            {
                if (selectedSystemCategory == value) return;
                selectedSystemCategory = value;
                SelectedAttributeConfiguration = selectedSystemCategory.GetCurrentConfiguration(data);
                Registry.WriteInt(Registry.Key.CurrentDiscipline, (int)SelectedSystemCategory.Discipline);
            }
        }

        private IList<ISystemCategory> systemCategories;
        /// <summary>
        /// Built once. All three categories share the record query and report their loads through
        /// OnItemsLoaded, and the list order gives the order in which they are offered.
        /// </summary>
        public IEnumerable<ISystemCategory> SystemCategories
        {
            get
            {
                return systemCategories ?? (systemCategories = new List<ISystemCategory>
                {
                    new MechanicalSystemCategory(GetSystemsFromDb) { OnItemsLoaded = OnItemsLoaded },
                    new ElectricalSystemCategory(GetSystemsFromDb) { OnItemsLoaded = OnItemsLoaded },
                    new PipingSystemCategory(GetSystemsFromDb) { OnItemsLoaded = OnItemsLoaded }
                });
            }
        }

        #endregion

        public GaltenixItemsListViewModel GaltenixItemsList { get; private set; }

        public ModelItemsListViewModel ModelItemsList { get; private set; }

        public LinkedItemsListViewModel LinkedItemsList { get; private set; }

        #region Commands

        private RevitDelegateCommand linkItemsCommand;

        /// <summary>
        /// Enabled only when exactly one record and exactly one model system are selected; each use
        /// takes those two and links them inside a single transaction.
        /// </summary>
        public DelegateCommand LinkItemsCommand
        {
            get
            {
                return linkItemsCommand ?? (linkItemsCommand = new RevitDelegateCommand(
                o =>
                {
                    var selectedGaltenixItem = GaltenixItemsList.Selection.First();
                    var selectedModelItem = ModelItemsList.Selection.First();
                    var description = string.Format(Language.GetLang("LANG_LINKED_SYSTEM_TO_GALTENIX"), selectedModelItem.System.Name);
                    var transactionSucceeded = RevitTaskExecutor.ExecuteInTransaction(description, transaction =>
                    {
                        //Let's add the required shared parameters to the category of the linked system if they are expected to be linked here.
                        //This allows the user later see linked syncable shared parameters from the selected configuration even if no system of this category has been exported from Revit to Galtenix before.
                        SelectedAttributeConfiguration.CreateInstanceSharedParameters(selectedModelItem.System.Category, data.Document);

                        // Passes false as newIndPrisatra because the record already exists. Only a
                        // successful link moves the pair from the two unlinked lists into the
                        // linked list.
                        if (LinkSystem(selectedModelItem.System, selectedGaltenixItem, false))
                        {
                            LinkedItemsList.Add(selectedModelItem.AsLinkedTo(selectedGaltenixItem));
                            GaltenixItemsList.Remove(selectedGaltenixItem);
                            ModelItemsList.Remove(selectedModelItem);
                        }
                        else
                        {
                            transaction.RollBack();
                            TaskDialog.Show(Language.GetLang("LANG_LINKING_FAILED"), string.Format(Language.GetLang("LANG_UNABLE_TO_LINK_THE_SYSTEM_FROM_TEMPLATE_TO_SYSTEM_IN_GALTENIX"), selectedModelItem.System.Name, selectedGaltenixItem.NumberAndName));
                        }
                    }, data);
                    // A separate dialog is shown when the transaction helper itself reports
                    // failure, in addition to the dialog shown for a failed link.
                    if(transactionSucceeded == false)
                    {
                        TaskDialog.Show(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_LINKED_SYSTEM_TO_GALTENIX") + ": FAILED");
                    }
                },
                o =>
                    GaltenixItemsList != null && GaltenixItemsList.Selection != null && ModelItemsList != null &&
                    ModelItemsList.Selection != null && GaltenixItemsList.Selection.Count() == 1 &&
                    ModelItemsList.Selection.Count() == 1));
            }
        }

        private RevitDelegateCommand unlinkItemsCommand;

        /// <summary>
        /// Unlinks each selected pair through the sync manager and moves both sides back: the
        /// record goes to the database list and the model system, wrapped as unlinked, goes to the
        /// model list. The selection is copied first so the loop runs over a fixed list while items
        /// are removed.
        /// </summary>
        public DelegateCommand UnlinkItemsCommand
        {
            get
            {
                return unlinkItemsCommand ?? (unlinkItemsCommand = new RevitDelegateCommand(
                o =>
                {
                    var selectedLinkedItems = LinkedItemsList.Selection.ToList();
                    var description = string.Format(Language.GetLang("LANG_UNLINKED_FROM_GALTENIX"), selectedLinkedItems.Count == 1 ? string.Format(Language.GetLang("LANG_SYSTEM_LOW_CASE_VARIABLE"),  selectedLinkedItems.First().System.Name ) : string.Format(Language.GetLang("LANG_SYSTEM_INTEGER_VARIABLE"), selectedLinkedItems.Count));
                    RevitTaskExecutor.ExecuteInTransaction(description, () =>
                    {
                        foreach (var linkedItem in selectedLinkedItems)
                        {
                            syncManager.Unlink(new SystemSyncItem(linkedItem.GaltenixItem, new SqlExecuter(), ProjectBase.CurrentInstance), new RevitSystem(linkedItem.System), false);
                            LinkedItemsList.Remove(linkedItem);
                            GaltenixItemsList.Add(linkedItem.GaltenixItem);
                            ModelItemsList.Add(linkedItem.AsUnlinked());
                        }
                    },data);
                },
                o => LinkedItemsList.Selection.Any()));
            }
        }

        private RevitDelegateCommand syncSelectedCommand;

        /// <summary>
        /// Synchronises only the selected linked pairs and is enabled while the linked selection is
        /// not empty.
        /// </summary>
        public DelegateCommand SyncSelectedCommand
        {
            get
            {
                return syncSelectedCommand ?? (syncSelectedCommand = new RevitDelegateCommand(
                o =>
                {
                    SyncItems(LinkedItemsList.Selection);
                },

                o => LinkedItemsList.Selection.Any()));
            }
        }

        private RevitDelegateCommand syncAllCommand;

        /// <summary>
        /// Synchronises every linked pair. Its enabled state is re-checked from
        /// OnCollectionChanged, so it follows whether the linked list has any items.
        /// </summary>
        public DelegateCommand SyncAllCommand
        {
            get
            {
                return syncAllCommand ??
                       (syncAllCommand = new RevitDelegateCommand(
                o =>
                {
                    SyncItems(LinkedItemsList.ListItems);
                },

                o => LinkedItemsList.ListItems
                .Any()));
            }
        }

        private RevitDelegateCommand closeCommand;

        /// <summary>
        /// Closes the window without changing any data.
        /// </summary>
        public DelegateCommand CloseCommand
        {
            get
            {
                return closeCommand ?? (closeCommand = new RevitDelegateCommand(o => Close()));
            }
        }

        private RevitDelegateCommand selectConfigurationCommand;

        /// <summary>
        /// Builds the selection dialog for the current category's configuration type and gets its
        /// grouper, persister, factory and edit factory from the container.
        /// </summary>
        public DelegateCommand SelectConfigurationCommand
        {
            get
            {
                return selectConfigurationCommand ?? (selectConfigurationCommand = new RevitDelegateCommand(
                    o =>
                    {
                        var viewModel = new AttributeConfigurationSelectionViewModel(data, SelectedSystemCategory.ConfigurationType,
                            DI.Container.Instance.Get<IAttributeConfigurationGrouper>(), DI.Container.Instance.Get<ICategorySelectionRegistryPersister>(), DI.Container.Instance.Get<IAttributeConfigurationFactory>(), ProjectBase.CurrentInstance.CurrentUser, DI.Container.Instance.Get<Lazy<IAttributeConfigurationEditViewModelFactory>>(), ProjectBase.CurrentInstance.Cache
                            );
                        DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, viewModel);
                        // After the dialog closes, the chosen configuration is read back and
                        // applied, which reloads the lists even when nothing was changed. With
                        // nothing chosen the current configuration stays.
                        SelectedAttributeConfiguration = viewModel.GetConfigurationsData(SelectedSystemCategory.ConfigurationType).SelectedConfiguration?.Configuration ?? SelectedAttributeConfiguration;
                    }));
            }
        }

        #endregion

        /// <summary>
        /// Localised window title, looked up on every read.
        /// </summary>
        public string WindowTitle
        {
            get
            {
                return Language.GetLang("LANG_SYSTEMS_REVIT_SYSTEMS");
            }
        }

        #endregion

        #region Private helper methods

        /// <summary>
        /// These handlers only ask commands to re-check their enabled state: a record selection
        /// affects linking, a model selection affects linking and creating, a linked selection
        /// affects unlinking and syncing selected pairs, and linked-list changes affect syncing
        /// all.
        /// </summary>
        private void OnSelectionChangedGaltenixItems(IEnumerable<Domain.System> selection)
        {
            LinkItemsCommand.RaiseCanExecuteChanged();
        }

        private void OnSelectionChangedModelItems(IEnumerable<ISystemContainer> selection)
        {
            LinkItemsCommand.RaiseCanExecuteChanged();
            CreateInGaltenixCommand.RaiseCanExecuteChanged();
        }

        private void OnSelectionChangedLinkedItems(IEnumerable<LinkedSystemViewModel> selection)
        {
            UnlinkItemsCommand.RaiseCanExecuteChanged();
            SyncSelectedCommand.RaiseCanExecuteChanged();
        }

        private void OnCollectionChanged(IEnumerable<LinkedSystemViewModel> content)
        {
            SyncAllCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Writes the key data that ties the model system to the record. When that fails it returns
        /// false and no attribute data is synced. Otherwise it syncs the attribute data, letting
        /// the record's IsEditable flag decide what may be written.
        /// </summary>
        private bool LinkSystem(MEPSystem systemInRevit, Domain.System systemInGaltenix, bool newIndPrisatra)
        {
            var systemRevit = new RevitSystem(systemInRevit);
            var syncItem = new SystemSyncItem(systemInGaltenix, new SqlExecuter(), ProjectBase.CurrentInstance);
            if (!syncManager.WriteKeyData(syncItem, systemRevit))
                return false;
            syncManager.SyncItemData(syncItem, systemRevit, syncItem.IsEditable, newIndPrisatra, false);
            return true;
        }

        /// <summary>
        /// Reuses the given sequence when it is already a list and copies it otherwise. That keeps
        /// Count, First and both loops on one fixed set of items.
        /// </summary>
        private void SyncItems(IEnumerable<LinkedSystemViewModel> linkedSystemsRef)
        {
            var linkedSystems = linkedSystemsRef is IList<LinkedSystemViewModel>
                ? linkedSystemsRef as IList<LinkedSystemViewModel>
                : linkedSystemsRef.ToList();
            var description = string.Format(Language.GetLang("LANG_SYNC_WITH_GALTENIX"),
                linkedSystems.Count == 1
                    ? string.Format(Language.GetLang("LANG_SYSTEM_LOW_CASE_VARIABLE"), linkedSystems.First().System.Name)
                    : string.Format(Language.GetLang("LANG_SYSTEM_INTEGER_VARIABLE"), linkedSystems.Count));
            RevitTaskExecutor.ExecuteInTransaction(description, () =>
            {
                // Let's add the required shared parameters to the category of the linked system if they are expected to be synchronised here.
                // This allows the user later see linked synchronised shared parameters from the selected configuration even if no system of this category has been exported from Revit to Galtenix before.
                linkedSystems.Select(linkedItem => linkedItem.System.Category)
                    .Distinct()
                    .ForEach(category => SelectedAttributeConfiguration.CreateInstanceSharedParameters(category, data.Document));

                // Each pair is synced with newIndPrisatra false and its row refreshed right away,
                // so changed values show without a full RefreshList.
                foreach (var linkedItem in linkedSystems)
                {
                    var systemRevit = new RevitSystem(linkedItem.System);
                    var systemInGaltenix = linkedItem.GaltenixItem;
                    var syncItem = new SystemSyncItem(systemInGaltenix, sqlExecuter, ProjectBase.CurrentInstance);
                    syncManager.SyncItemData(syncItem, systemRevit, syncItem.IsEditable, false, false);
                    linkedItem.Refresh();
                }
            }, data);
            // After the transaction, the import is offered for every synced pair. AsUnlinked is
            // used only to obtain a container for the model system, and the lists are not changed
            // by it.
            CommandErrorHandling.ExecuteAndHandleException(() => SuggestImportingSystemComponents(linkedSystems.Select(x => Tuple.Create(x.GaltenixItem, (ISystemContainer)x.AsUnlinked()))));
        }

        /// <summary>
        /// Loads every record, because the filter is a constant true, with the attribute set from
        /// SystemAttributesToLoad. That set reads SelectedAttributeConfiguration, so this query
        /// needs a configuration to have been assigned first.
        /// </summary>
        private IEnumerable<Domain.System> GetSystemsFromDb()
        {
            var mapperBuilder = new SystemMapperBuilder(DbItemMapperManager.GetInstance<Domain.System>(), new SqlExecuter(), ProjectBase.CurrentInstance);
            return mapperBuilder.GetItems(SystemAttributesToLoad(), new Infrastructure.ORM.DbFilter("true"));
        }

        /// <summary>
        /// Joins three sources without duplicates: the configuration's database attributes, the
        /// columns the database list exposes, and the code and name of the first system,
        /// number-giving, item classification type when one exists.
        /// </summary>
        private List<AttributeDefinition> SystemAttributesToLoad()
        {
            var attributesToSync = SelectedAttributeConfiguration.AllGaltenixDbAttributes.Cast<AttributeDefinition>().ToList();
            attributesToSync.AddRangeUnique(GaltenixItemsList.ExposedAttributes);
            var classification = ProjectBase.CurrentInstance.Cache.Items<ClassificationType>().FirstOrDefault(t => t.IsSystemClassification && t.IsNumberGiving && t.IsItemClassification);
            if (classification != null)
            {
                var propertyMapper = LegacyItemPropertyMapperFactory.Create<Domain.System>();
                var classificationMapper = propertyMapper.GetExtraRelatedMapper<ClassificationEntry>(classification.Id);
                attributesToSync.AddUnique(classificationMapper.GetProperty(x => x.Code)); //Load classification code
                attributesToSync.AddUnique(classificationMapper.GetProperty(x => x.Name)); //Load classification name
            }

            return attributesToSync;
        }

        #endregion

        /// <summary>
        /// One implementation exists per discipline. Each supplies the configuration type, the
        /// current configuration and the way the three lists are refilled.
        /// </summary>
        public interface ISystemCategory
        {
            string CategoryName { get; }
            ShowConfigOptions ConfigurationType { get; }
            Discipline Discipline { get; }

            IAttributeConfigurationExtended GetCurrentConfiguration(IRevitCommandData data);

            void RefreshList(IRevitCommandData data, RevitSystemSyncManager syncManager, GaltenixItemsListViewModel dbItemsList, ModelItemsListViewModel modelItemsList, LinkedItemsListViewModel linkedItemsList);
        }

        /// <summary>
        /// RefreshList is fixed here; subclasses supply only how model systems of TSystem are
        /// collected and how unlinked systems and linked pairs are wrapped for display.
        /// </summary>
        public abstract class SystemCategory<TSystem> : ISystemCategory where TSystem : MEPSystem
        {
            private readonly Func<IEnumerable<Domain.System>> getSystemsFromDbMethod;

            private Action onItemsLoaded;

            public abstract string CategoryName { get; }

            public abstract ShowConfigOptions ConfigurationType { get; }

            public abstract Discipline Discipline { get; }
            public abstract IAttributeConfigurationExtended GetCurrentConfiguration(IRevitCommandData data);

            protected SystemCategory(Func<IEnumerable<Domain.System>> getSystemsMethod)
            {
                getSystemsFromDbMethod = getSystemsMethod;
            }

            protected abstract IEnumerable<TSystem> GetSystemsFromModel(IRevitCommandData data);

            protected abstract ISystemContainer WrapUnlinkedSystem(IRevitCommandData data, TSystem unlinkedSystem);

            protected abstract LinkedSystemViewModel WrapLinkedSystem(IRevitCommandData data, Domain.System systemInDb, TSystem systemInModel);

            public Action OnItemsLoaded
            {
                // Falls back to a stored no-op, so RefreshList can call it even when no handler
                // was assigned.
                get { return onItemsLoaded ?? (onItemsLoaded = () => { }); }
                set { onItemsLoaded = value; }
            }

            /// <summary>
            /// Wraps each record as a sync item, wraps each model system, and lets the sync manager
            /// split them into database-only, model-only and linked groups. Then it replaces each
            /// list's collection and raises the loaded notification.
            /// </summary>
            public void RefreshList(IRevitCommandData data, RevitSystemSyncManager syncManager, GaltenixItemsListViewModel dbItemsList, ModelItemsListViewModel modelItemsList, LinkedItemsListViewModel linkedItemsList)
            {
                var systemsInGaltenix = getSystemsFromDbMethod().Select(s => new SystemSyncItem(s, new SqlExecuter(), ProjectBase.CurrentInstance)).ToList();
                var revitSystems = GetSystemsFromModel(data).Select(system => new RevitSystem(system));

                var syncMatch = syncManager.Match(systemsInGaltenix, revitSystems, false);

                //Set list items again anyway to make sure the ViewModel is bound properly to the observable collection of the right window instance. (Workaround)
                dbItemsList.ListItems =
                    new ObservableCollection<Domain.System>(
                        syncMatch.AllOnlyGaltenix.Select(dbItem => dbItem.Item));
                // The cast to TSystem holds because the model side of the match comes only from
                // GetSystemsFromModel, which returns elements of that type.
                modelItemsList.ListItems =
                    new ObservableCollection<ISystemContainer>(
                        syncMatch.AllOnlyExternalApplication.Select(modelItem =>
                            WrapUnlinkedSystem(data, (TSystem)modelItem.RevitElement)));
                linkedItemsList.ListItems =
                    new ObservableCollection<LinkedSystemViewModel>(
                        syncMatch.Linked.Select(linkedItem =>
                            WrapLinkedSystem(data, linkedItem.GaltenixItem.Item, (TSystem)linkedItem.ExternalElement.RevitElement)));

                OnItemsLoaded();
            }
        }

        /// <summary>
        /// Looks up each system's type element by its type id. The as cast gives null when that
        /// element is not a MechanicalSystemType.
        /// </summary>
        private class MechanicalSystemCategory : SystemCategory<MechanicalSystem>
        {
            public MechanicalSystemCategory(Func<IEnumerable<Domain.System>> getSystemsMethod) : base(getSystemsMethod) { }

            public override string CategoryName
            {
                get { return Language.GetLang("LANG_MECHANICAL_SYSTEMS"); }
            }

            public override ShowConfigOptions ConfigurationType
            {
                get { return ShowConfigOptions.ShowMechanicalSystemConfigs; }
            }

            public override Discipline Discipline
            {
                get { return Discipline.Mechanical; }
            }

            public override IAttributeConfigurationExtended GetCurrentConfiguration(IRevitCommandData data)
            {
                return Plugin.GetCurrentMechanicalSystemConfiguration(data);
            }

            protected override IEnumerable<MechanicalSystem> GetSystemsFromModel(IRevitCommandData data)
            {
                return new FilteredElementCollector(data.Document).OfClass(typeof(MechanicalSystem)).OfType<MechanicalSystem>();
            }

            protected override ISystemContainer WrapUnlinkedSystem(IRevitCommandData data, MechanicalSystem unlinkedSystem)
            {
                var type = data.Document.GetElement(unlinkedSystem.GetTypeId()) as MechanicalSystemType;
                return new MechanicalPipingSystemContainer<MechanicalSystem, MechanicalSystemType>(unlinkedSystem, type);
            }

            protected override LinkedSystemViewModel WrapLinkedSystem(IRevitCommandData data, Domain.System systemInDb, MechanicalSystem systemInModel)
            {
                var type = data.Document.GetElement(systemInModel.GetTypeId()) as MechanicalSystemType;
                return new LinkedMechanicalPipingSystemViewModel<MechanicalSystem, MechanicalSystemType>(systemInDb, systemInModel, type);
            }
        }

        /// <summary>
        /// Electrical systems are wrapped without a type element, unlike the mechanical and piping
        /// categories.
        /// </summary>
        private class ElectricalSystemCategory : SystemCategory<ElectricalSystem>
        {
            public ElectricalSystemCategory(Func<IEnumerable<Domain.System>> getSystemsMethod) : base(getSystemsMethod) { }

            public override string CategoryName
            {
                get { return Language.GetLang("LANG_ELECTRICAL_SYSTEMS"); }
            }

            public override ShowConfigOptions ConfigurationType { get { return ShowConfigOptions.ShowElectricalSystemConfigs; } }

            public override Discipline Discipline
            {
                get { return Discipline.Electrical; }
            }

            public override IAttributeConfigurationExtended GetCurrentConfiguration(IRevitCommandData data)
            {
                return Plugin.GetCurrentElectricalSystemConfiguration(data);
            }


            protected override IEnumerable<ElectricalSystem> GetSystemsFromModel(IRevitCommandData data)
            {
                return new FilteredElementCollector(data.Document).OfClass(typeof(ElectricalSystem)).OfType<ElectricalSystem>();
            }

            protected override ISystemContainer WrapUnlinkedSystem(IRevitCommandData data, ElectricalSystem unlinkedSystem)
            {
                return new ElectricalSystemContainer(unlinkedSystem);
            }

            protected override LinkedSystemViewModel WrapLinkedSystem(IRevitCommandData data, Domain.System systemInDb, ElectricalSystem systemInModel)
            {
                return new LinkedElectricalSystemViewModel(systemInDb, systemInModel);
            }
        }

        /// <summary>
        /// Shares the mechanical container and linked view model types, with PipingSystemType as
        /// the type element.
        /// </summary>
        private class PipingSystemCategory : SystemCategory<PipingSystem>
        {
            public PipingSystemCategory(Func<IEnumerable<Domain.System>> getSystemsMethod) : base(getSystemsMethod) { }

            public override string CategoryName
            {
                get { return Language.GetLang("LANG_PIPING_SYSTEMS"); }
            }

            public override ShowConfigOptions ConfigurationType { get { return ShowConfigOptions.ShowPipingSystemConfigs; } }

            public override Discipline Discipline
            {
                get { return Discipline.Piping; }
            }

            public override IAttributeConfigurationExtended GetCurrentConfiguration(IRevitCommandData data)
            {
                return Plugin.GetCurrentPipingSystemConfiguration(data);
            }

            protected override IEnumerable<PipingSystem> GetSystemsFromModel(IRevitCommandData data)
            {
                return new FilteredElementCollector(data.Document).OfClass(typeof(PipingSystem)).OfType<PipingSystem>();
            }

            protected override ISystemContainer WrapUnlinkedSystem(IRevitCommandData data, PipingSystem unlinkedSystem)
            {
                var type = data.Document.GetElement(unlinkedSystem.GetTypeId()) as PipingSystemType;
                return new MechanicalPipingSystemContainer<PipingSystem, PipingSystemType>(unlinkedSystem, type);
            }

            protected override LinkedSystemViewModel WrapLinkedSystem(IRevitCommandData data, Domain.System systemInDb, PipingSystem systemInModel)
            {
                var type = data.Document.GetElement(systemInModel.GetTypeId()) as PipingSystemType;
                return new LinkedMechanicalPipingSystemViewModel<PipingSystem, PipingSystemType>(systemInDb, systemInModel, type);
            }
        }

        #region Categories

        private RevitDelegateCommand cmdCategories;

        /// <summary>
        /// Opens the category chooser for the current document. Nothing in this view model reads
        /// the dialog's result afterwards.
        /// </summary>
        public DelegateCommand CategoriesCommand
        {
            get
            {
                return cmdCategories ?? (cmdCategories = new RevitDelegateCommand(
                    o =>
                    {
                        var chooseCategoriesVM = new ChooseCategoriesToImportViewModel(data);
                        DialogHelper.ShowDialog(new MultipleSelectorWindow(), chooseCategoriesVM);
                    }));
            }
        }
        #endregion
    }
}
