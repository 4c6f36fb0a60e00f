/*
 * A Revit view model that builds a planned-versus-designed equipment report, comparing rooms
 * stored in the Galtenix database with rooms or spaces in the active model. The constructor
 * restores the filter choices saved in the registry, builds the grid columns and wires up the
 * commands. The refresh command clears the list and queues Run as a one-time idle task. Run
 * matches database rooms to model elements, then queues one task per linked room, and each task
 * merges that room's planned occurrences with its modelled equipment into rows. The ModelFilter
 * produced by the room configuration setter narrows the room query in Run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.Files;
using Desktop.Common.Registry;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Infrastructure.Preferences;
using Frontend.WPF.Services;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.AggregateOccurrences;
using Integration.Concepts.Configurations;
using Languages;
using AddIns;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using AbstractRoom = Domain.AbstractRoom;
using DbFilter = Infrastructure.ORM.DbFilter;
using Room = Domain.Room;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.ViewModel;
using Infrastructure.Extensions;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using System.Windows.Input;
using System.Windows.Data;
using Infrastructure;
using System.Collections.ObjectModel;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Frontend.WPF;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Language = Languages.Language;
    public abstract class ModelEquipmentListViewModel
        : EquipmentListViewModel<ModelEquipmentViewModel>, ISharedListCommandsProvider
    {
        /// <summary>
        /// ObjectPath value that marks a grid column as a room attribute;
        /// GetRoomAttributeDefinitions compares it with TechnicalEquals.
        /// </summary>
        private const string RoomItemPath = "GaltenixRoom";
        /// <summary>
        /// ObjectPath value that marks a grid column as an article attribute;
        /// GetArticleAttributeDefinitions compares it with TechnicalEquals.
        /// </summary>
        private const string ArticleItemPath = "Article";
        private readonly PlannedArticleStorageProxyFactory plannedArticleStorageProxyFactory;
        /// <summary>
        /// Supplies the occurrence storage that Run uses to fetch each room's planned occurrences
        /// from the database.
        /// </summary>
        private readonly Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageAnyOccurrence> getOccurrenceServiceProvider;
        /// <summary>
        /// Passed to every row view model, and used to map standalone fake_room and fake_article
        /// columns onto their related attributes.
        /// </summary>
        private readonly IItemPropertyMapper<FakeAggregateOccurrence> itemPropertyMapper;
        /// <summary>
        /// Searchable room attributes built once in the constructor; FilterAttributes exposes them
        /// and SelectedRoomAttribute is restored from them.
        /// </summary>
        private readonly IEnumerable<IAttributeDescriptor> filterAttributes;
        private ModelEquipmentViewModel selected;
        /// <summary>
        /// Backing field for SelectedModelObjectFilter. It is null until the constructor's first
        /// assignment, and the setter relies on that to tell the first assignment apart from later
        /// ones.
        /// </summary>
        private RevitObjectFilter selectedModelObjectFilter;

        protected ModelEquipmentListViewModel(IRevitCommandData data,
                                              GaltenixRevitPlugin plugin,
                                              IAttributeConfigurationExtended articleAttributeConfiguration,
                                              IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider,
                                              IOccurrenceCategoryAttributeConfigurationProvider categoryAttributeConfigurationProvider,
                                              IOccurrenceAttributeConfigurationRepository occurrenceAttributeConfigurationRepository,
                                              PlannedArticleStorageProxyFactory plannedArticleStorageProxyFactory,
                                              Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageAnyOccurrence> getOccurrenceServiceProvider,
                                              Func<IAttributeConfiguration, IPlannedOccurrenceStorageInModel> getOccurrenceServiceProviderInModel,
                                              Func<ICanGetMergedCondigurationForCategory, bool, IAddonOccurrenceSyncer<RevitInstance>> getOccurrenceSyncer,
                                              Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<Domain.ClassificationEntry>> classificationEntryColumnBuilderFactory,
                                              Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<Domain.Article>> articleColumnBuilderFactory,
                                              Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<FakeAggregateOccurrence>> fakeAggregateOccurrenceColumnBuilderFactoryFactory,
                                              Frontend.Infrastructure.IInjectionFactory<IColumnBuilder> externalOnlyColumnBuilderFactory,
                                              IItemPropertyMapper<FakeAggregateOccurrence> itemPropertyMapper,
                                              Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory,
                                              Lazy<ICategorySelectionRegistryPersister> categorySelectionRegistryPersister,
                                              Lazy<IAttributeConfigurationFactory> attributeConfigurationFactory,
                                              IAttributeConfigurationGrouper attributeConfigurationGrouper,
                                              Lazy<IFilePersisterServiceFactory> filePersisterServiceFactory,
                                              Frontend.Infrastructure.IInjectionFactory<IItemCategoryAttributeConfigurationProvider> mergedConfigProvider,
                                              Frontend.Infrastructure.IInjectionFactory<ICategoryConfigurationGroupFactory> categoryConfigurationGroupFactory,
                                              Frontend.Infrastructure.IInjectionFactory<IDocumentCategoryCache> categoryCache,
                                              IMessageBoxService messageBoxService,
                                              IUserPreferenceService userPreferenceService,
                                              IDbItemBuilderFactory itemMapperBuilderFactory,
                                              Func<IAttributeConfigurationExtended, ICanGetMergedCondigurationForCategory, bool, ICanMatchOccurrences<RevitInstance>> buildOccurrenceMatcher,
                                              IItemPropertyMapperFactory itemPropertyMapperFactory,
                                              IListExporter listExporter)
            : base(data, articleAttributeConfiguration, defaultAttributeConfigurationProvider, categoryAttributeConfigurationProvider,
                   occurrenceAttributeConfigurationRepository,
                   getOccurrenceServiceProvider, getOccurrenceServiceProviderInModel, getOccurrenceSyncer, classificationEntryColumnBuilderFactory,
                   articleColumnBuilderFactory, externalOnlyColumnBuilderFactory, configEditorViewModelFactory, categorySelectionRegistryPersister, attributeConfigurationFactory,
                   attributeConfigurationGrouper, filePersisterServiceFactory, mergedConfigProvider,
                   categoryConfigurationGroupFactory, categoryCache, messageBoxService, userPreferenceService,
                   itemMapperBuilderFactory, buildOccurrenceMatcher, itemPropertyMapperFactory, listExporter)
        {
            this.plannedArticleStorageProxyFactory = plannedArticleStorageProxyFactory;
            this.getOccurrenceServiceProvider = getOccurrenceServiceProvider;
            this.itemPropertyMapper = itemPropertyMapper;

            // The default view sorts by link status and then by article label. MergeEquipmentList
            // orders each batch of new rows by the same two keys.
            var defaultView = CollectionViewSource.GetDefaultView(Equipment);
            defaultView.SortDescriptions.Add(new SortDescription("LinkSortStatus", ListSortDirection.Ascending));
            defaultView.SortDescriptions.Add(new SortDescription("GaltenixArticleLable", ListSortDirection.Ascending));

            var equipmentColumnBuilder = fakeAggregateOccurrenceColumnBuilderFactoryFactory.Create();
            equipmentColumnBuilder.SetDefaultColumns(GetDefaultColumns());
            // The column manager created here provides the grid columns, and the room and article
            // attribute lists are derived from its ColumnCollection.
            Columns = equipmentColumnBuilder.CreateColumnManager("EquipmentReport");
            // ModelRoomNumber is the first entry in GetDefaultColumns, so the report starts out
            // sorted by Revit room number.
            CurrentSortColumn = Columns.GetByBindingPath("ModelRoomNumber");
            ModelFilters = RevitObjectFilter.All;
            ItemFilters = ItemFilter.All;
            // Restores the saved item filter by comparing its Type text with the registry value;
            // with no match, the first filter is used.
            SelectedItemFilter = ItemFilters.FirstOrDefault(f => f.Type.ToString() == Registry.ReadString(Registry.Key.ModelEquipmentItemFilter)) ?? ItemFilters[0];
            // Restores the model filter by comparing its Index, formatted with the invariant
            // culture, with the registry value; with no match, ModelFilters[2] is used. This is
            // the first assignment, so the setter does not trigger a refresh here.
            SelectedModelObjectFilter = ModelFilters.FirstOrDefault(f => f.Index.ToString(CultureInfo.InvariantCulture) == Registry.ReadString(Registry.Key.ModelEquipmentRevitFilter)) ?? ModelFilters[2];
            filterAttributes = GetRoomFilterTextAttributes.BuildSearcheableAttributes();
            // Stays null when the saved field id matches no searchable attribute, and Run then
            // applies no text filter.
            SelectedRoomAttribute = filterAttributes.FirstOrDefault(filter => filter.StringId == Registry.ReadString(Registry.Key.GaltenixRoomFilterField));
            GaltenixFilter = Registry.ReadString(Registry.Key.GaltenixRoomFilter);
            SelectedItems = new ObservableCollection<ModelEquipmentViewModel>();
            // A change in the multi-selection can change which aggregated actions ContextMenuItems
            // offers, so the menu is re-queried.
            SelectedItems.CollectionChanged += (sender, args) => OnPropertyChanged("ContextMenuItems");
            // Refresh first cancels this view model's pending idle tasks, so per-room tasks from
            // an earlier run cannot add rows to the list that is about to be cleared. It then
            // queues Run against the active document and its current selection.
            RefreshCommand = new RevitDelegateCommand(p =>
            {
                GaltenixRevitPlugin.CancelAllOneTimeTasks(this);
                Equipment.Clear();
                GaltenixRevitPlugin.EnqueueOneTimeTask(o => Run(new RevitIdlingCommandData(o.ActiveUIDocument.Document), o.ActiveUIDocument.Selection), this, Language.GetLang("LANG_UPDATING"));
            });
            // The handler is kept in a local so the window-close command can unsubscribe the same
            // delegate instance.
            EventHandler closeProjectHandler = (_, __) => Close();
            plugin.CloseProject += closeProjectHandler;
            // Closing the window cancels queued work for this view model and detaches from the
            // plugin's CloseProject event, so the plugin no longer holds a reference to this view
            // model.
            WindowCloseCommand = new RevitDelegateCommand(o =>
            {
                GaltenixRevitPlugin.CancelAllOneTimeTasks(this);
                plugin.CloseProject -= closeProjectHandler;
            });
            UpdateGaltenixSelectedItemsCommand = new RevitDelegateCommand(o => UpdateAllGaltenix(SelectedItems));
            // Syncs the selected rows towards the model. The Prevent flags are always included.
            // CreateMissingLinksOnAmbiguity is added only when SolveAmbiguityOnDataSync is true;
            // otherwise 0 leaves that flag out.
            UpdateRevitSelectedItemsCommand = new RevitDelegateCommand(obj => { SyncEquipment(SelectedItems, SyncOccurrencesModes.ChangeModel | Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncOccurrencesModes.PreventPrimaryInModel | Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncOccurrencesModes.PreventSecondaryInModel | Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncOccurrencesModes.PreventSecondaryOrphaning | (SolveAmbiguityOnDataSync ? Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncOccurrencesModes.CreateMissingLinksOnAmbiguity : 0), Language.GetLang("LANG_UPDATE_GALTENIX_EQUIPMENT")); });
        }

        public IAttributeDescriptor SelectedRoomAttribute { get; set; }
        /// <summary>
        /// Builds a new collection on every read, with an empty string entry placed ahead of the
        /// searchable attributes.
        /// </summary>
        public CompositeCollection FilterAttributes
        {
            get
            {
                return new CompositeCollection
                           {
                               string.Empty,
                               new CollectionContainer
                                   {
                                       Collection = filterAttributes
                                   }
                           };
            }
        }

        public DelegateCommand UpdateRevitSelectedItemsCommand { get; set; }

        public DelegateCommand UpdateGaltenixSelectedItemsCommand { get; set; }
        /// <summary>
        /// Multi-selection from the grid; its count decides whether ContextMenuItems offers
        /// aggregated commands or the single row's own items.
        /// </summary>
        public ObservableCollection<ModelEquipmentViewModel> SelectedItems { get; set; }

        public IColumnManager Columns { get; set; }

        public IGridListViewColumnDefinition CurrentSortColumn { get; set; }

        public string WindowTitle
        {
            get
            {
                return Language.GetLang("LANG_PLANNED_VS_DESIGNED_EQUIPMENT");
            }
        }

        /// <summary>
        /// Implemented by subclasses to return the model's spatial elements for the chosen filter
        /// type; Run matches these against the database rooms.
        /// </summary>
        public abstract IEnumerable<SpatialElement> GetModelItems(Torvoza.Galtenix.Revit.RevitServices.RevitObjectFilter.RevitObjectFilterType roomFilter, IRevitCommandData data, Autodesk.Revit.UI.Selection.Selection selection);

        public RevitObjectFilter SelectedModelObjectFilter
        {
            get
            {
                return selectedModelObjectFilter;
            }
            set
            {
                var oldItem = selectedModelObjectFilter;
                selectedModelObjectFilter = value;
                Registry.WriteString(Registry.Key.ModelEquipmentRevitFilter, value.Index.ToString());

                // Only a change made after construction refreshes the report, because only then is
                // the previous value non-null.
                if (oldItem != null)
                    RefreshCommand.Execute(null);

                OnPropertyChanged("SelectedModelObjectFilter");
            }
        }

        public ObservableCollection<RevitObjectFilter> ModelFilters { get; }

        /// <summary>
        /// Single-row selection; setting it re-queries ContextMenuItems, which falls back to this
        /// row's own items when fewer than two rows are selected.
        /// </summary>
        public ModelEquipmentViewModel Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
                OnPropertyChanged("ContextMenuItems");
            }
        }

        /// <summary>
        /// Model restriction derived from the room configuration; Run ANDs it into the database
        /// room query when it is not null.
        /// </summary>
        public LinkRoomViewModelBase.ModelFilterInfo ModelFilter { get; private set; }

        /// <summary>
        /// With two or more selected rows, each aggregated command is offered only if every
        /// selected row supports at least one of the listed operations. For example, if one row can
        /// do neither CanAddMissingEquipment nor CanDeleteFromRevit, the Update Revit entry is left
        /// out. With one row or none, the menu comes from Selected, and is empty when Selected is
        /// null.
        /// </summary>
        public IEnumerable<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                if (SelectedItems.Count > 1)
                {
                    if (SelectedItems.All(vm => vm.CanAddMissingEquipment || vm.CanDeleteFromRevit))
                        yield return new ContextMenuItemViewModel(Language.GetLang("LANG_UPDATE_REVIT"), UpdateRevitSelectedItemsCommand);
                    if (SelectedItems.All(vm => vm.CanDeleteFromGaltenix || vm.CanAddToGaltenix || vm.CanUpdateGaltenix))
                        yield return new ContextMenuItemViewModel(Language.GetLang("LANG_UPDATE_GALTENIX"), UpdateGaltenixSelectedItemsCommand);
                }
                else if (Selected != null)
                {
                    foreach (var item in Selected.ContextMenuItems)
                        yield return item;
                }
            }
        }

        /// <summary>
        /// Setting the room configuration also queues an idle task that works out the model
        /// restriction for the active document.
        /// </summary>
        public override IAttributeConfigurationExtended UniqueRoomAttributeConfiguration
        {
            get
            {
                return base.UniqueRoomAttributeConfiguration;
            }
            protected set
            {
                base.UniqueRoomAttributeConfiguration = value;
                GaltenixRevitPlugin.EnqueueOneTimeTask(application =>
                {
                    try
                    {
                        // If CheckForModelRestriction throws ModelNameNotSetException, ModelFilter
                        // keeps its previous value and the user only sees the dialog below.
                        ModelFilter = ModelNameAttribute.CheckForModelRestriction(new RevitIdlingCommandData(application.ActiveUIDocument.Document), UniqueRoomAttributeConfiguration);
                        OnPropertyChanged("ModelFilter");
                    }
                    catch (ModelNameNotSetException)
                    {
                        Autodesk.Revit.UI.TaskDialog.Show(Language.GetLang("LANG_THE_CONFIGURATION_YOU_ARE_USING_REQUIRES_A_MODEL"), Language.GetLang("LANG_MODEL_NAME_IS_REQUIRED"));
                    }
                });
            }
        }
        /// <summary>
        /// Free-text room search read from the registry in the constructor; Run uses it together
        /// with SelectedRoomAttribute.
        /// </summary>
        public string GaltenixFilter { get; set; }
        public bool IsUpdateModelEnabled { get { return true; } }

        public bool IsSyncDataEnabled { get { return true; } }

        /// <summary>
        /// Checks the configurations in a fixed order and stops with a dialog at the first one that
        /// is missing. Room configuration and its external key are needed to match rooms; article
        /// and instance configurations are needed to read equipment. Only a missing article key is
        /// repaired, by creating the type shared parameters.
        /// </summary>
        private void Run(IRevitCommandData data, Autodesk.Revit.UI.Selection.Selection selection)
        {
            if (UniqueRoomAttributeConfiguration == null)
            {
                Autodesk.Revit.UI.TaskDialog.Show(Language.GetLang("LANG_INVALID_ROOM_CONFIGURATION"), Language.GetLang("LANG_INVALID_ROOM_CONFIGURATION_INSTRUCTION"));
                return;
            }

            if (ArticleAttributeConfiguration == null)
            {
                Autodesk.Revit.UI.TaskDialog.Show(Language.GetLang("LANG_INVALID_ITEM_CONFIGURATION_TITLE"), Language.GetLang("LANG_INVALID_ITEM_CONFIGURATION_INSTRUCTION"));
                return;
            }

            if (UniqueRoomAttributeConfiguration.ExternalAttributeKeyDefinition == null)
            {
                Autodesk.Revit.UI.TaskDialog.Show(Language.GetLang("LANG_INVALID_ROOM_CONFIGURATION"), Language.GetLang("LANG_KEY_ATTRIBUTE_TO_FIND_ROOMS_DOES_NOT_EXIST"));
                return;
            }

            if (InstanceAttributeConfiguration == null)
            {
                Autodesk.Revit.UI.TaskDialog.Show(Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_TITLE"), Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_INSTRUCTION"));
                return;
            }

            if (ArticleAttributeConfiguration.ExternalAttributeKeyDefinition == null)
                //No item id exists, let's create one
                ArticleAttributeConfiguration.CreateTypeSharedParameters(null, data.Document);

            // The room attribute list always starts with the Galtenix key attribute, followed by
            // the visible room columns and the mapped fake_room attributes.
            var roomAttributes = GetRoomAttributeDefinitions();
            ProgressText = Language.GetLang("LANG_GETTING_ROOM_FROM_GALTENIX");
            var roomBuilder = ProjectBase.CurrentInstance.RoomBuilder;
            DbFilter filter = null;
            var attribute = SelectedRoomAttribute?.Attribute as DbAttributeDefinition;

            // A text filter is built only when a searchable attribute is selected and the text is
            // not empty. Otherwise filter stays null and only ModelFilter, if set, restricts the
            // query.
            if (attribute != null && !string.IsNullOrEmpty(GaltenixFilter))
            {
                string querystring;

                // User wildcards are translated into SQL LIKE wildcards, and backslashes are
                // doubled so they match literally. For example, " A*1 " becomes "A%1", and 101
                // without a star becomes "%101%", a contains match. ILIKE makes the match
                // case-insensitive.
                if (GaltenixFilter.Contains("*"))
                    querystring = GaltenixFilter.Trim().Replace("*", "%").Replace(@"\", @"\\");
                else
                    querystring = "%" + GaltenixFilter.Trim().Replace(@"\", @"\\") + "%";

                var filterAttr = new DbFilterAttribute(attribute, "ILIKE", querystring);
                filter = new DbFilter(filterAttr);
            }

            // The model restriction is ANDed in even when no text filter was built, in which case
            // filter is still null here.
            if (ModelFilter != null)
                filter = DbFilter.And(filter, ModelFilter.ModelFilter);

            var rooms = roomBuilder.GetItems(roomAttributes, filter);

            ProgressText = Language.GetLang("LANG_GETTING_ROOM_SPACES_FROM_REVIT");
            // The selected filter's Index is cast through object into the filter-type enum that
            // GetModelItems expects.
            var revitRooms = GetModelItems((RevitObjectFilter.RevitObjectFilterType)(object)SelectedModelObjectFilter.Index, data, selection);
            // Matches database rooms to model spatial elements by the room configuration's key;
            // only the Linked pairs go on to equipment comparison.
            var matchedRooms = new RevitSpatialElementSyncManager<Room>(UniqueRoomAttributeConfiguration).SyncMatch(rooms, revitRooms, data);

            var configToUse = GetConfigurationToUse(data);
            // The occurrence storage is created once per run and shared by all the per-room tasks
            // queued below.
            var occurrenceStorage = getOccurrenceServiceProvider(configToUse, LoadOccurrencesFilter);

            if (occurrenceStorage == null)
                throw new InvalidOperationException("Unable to get Occurrence storage service");

            var linkedRooms = matchedRooms.Linked;
            //Create row for each Room and its equipment
            linkedRooms.ForEach((room, idx) =>
            {
                // Each linked room is handled in its own idle task, so the list fills one room at
                // a time and the tasks can be cancelled by refresh or close. idx and
                // linkedRooms.Count feed the progress text, for example "3 of 12".
                GaltenixRevitPlugin.EnqueueOneTimeTask(o =>
                {
                    ProgressText = string.Format(Language.GetLang("LANG_GETTING_EQUIPMENT_ROOM"), idx, linkedRooms.Count);
                    var galtenixItem = room.GaltenixItem;
                    var plannedOccurrences = occurrenceStorage.FetchFromDb(galtenixItem);
                    var doc = o.ActiveUIDocument.Document;
                    var dataForRevitRoom = new RevitIdlingCommandData(doc);
                    // Reads the document again inside the task, because the task runs later than
                    // the enclosing Run.
                    var revitEquipments = GetRevitEquipment(room.ExternalElement.RevitElement, dataForRevitRoom);

                    // A null result means this room adds no rows.
                    if (revitEquipments == null)
                        return;

                    // Rooms with neither modelled equipment nor planned occurrences add no rows.
                    if (!revitEquipments.Any() && !plannedOccurrences.Any())
                        return;

                    // For each equipment entry, reads the article key parameter from its type,
                    // using the document of its first instance. This query is lazy and is
                    // evaluated when GetGaltenixArticles enumerates it.
                    var keyValues = revitEquipments.Select(element => Torvoza.Galtenix.Revit.RevitServices.RevitUtils.GetElementValue(element.Instances.First().Document, element.Type, ArticleAttributeConfiguration.ExternalAttributeKeyDefinition).Value);

                    var articles = GetGaltenixArticles(keyValues, plannedOccurrences);

                    MergeEquipmentList(data, revitEquipments, plannedOccurrences, articles, galtenixItem, room.ExternalElement.RevitElement);
                    // New rows can change whether the bulk update and sync commands may execute,
                    // so their CanExecute state is re-evaluated after each room.
                    UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
                    UpdateAllModelCommand.RaiseCanExecuteChanged();
                    SyncAllDataCommand.RaiseCanExecuteChanged();
                }, this);
            });
        }

        /// <summary>
        /// Rows remove themselves through this method, for example after a delete action.
        /// </summary>
        public override void RemoveItemFromEquipmentList(ViewModelBase item)
        {
            Equipment.Remove(item);
        }

        /// <summary>
        /// Lets rows re-query the context menu; MergeEquipmentList attaches it to each row's
        /// Updated callback.
        /// </summary>
        public override void RefreshContextMenu()
        {
            OnPropertyChanged("ContextMenuItems");
        }

        /// <summary>
        /// Nine default columns with DefaultPosition 1 to 9, in four groups: Revit room, Revit
        /// family, and occurrence counts and notes. DiffGrossModeledCount is the
        /// planned-versus-designed difference column.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This summary lists all equipment columns")]
        internal static List<IGridListViewColumnDefinition> GetDefaultColumns()
        {
            return new List<IGridListViewColumnDefinition>
                       {
                           new GridListColumnDefinition(@"ModelRoomNumber", Language.GetLang("LANG_REVIT_ROOM_NUMBER"))
                               {
                                   GroupName = Language.GetLang("LANG_REVIT_ROOM"),
                                   DefaultPosition = 1
                               },
                           new GridListColumnDefinition(@"ModelRoomName", Language.GetLang("LANG_REVIT_ROOM_NAME"))
                               {
                                   GroupName = Language.GetLang("LANG_REVIT_ROOM"),
                                   DefaultPosition = 2
                               },
                           new GridListColumnDefinition(@"RevitFamilyLable", Language.GetLang("LANG_FAMILY"))
                               {
                                   GroupName = Language.GetLang("LANG_REVIT_FAMILY"),
                                   DefaultPosition = 3
                               },
                           new GridListColumnDefinition(@"RevitTypeLable", Language.GetLang("LANG_TYPE"))
                               {
                                   GroupName = Language.GetLang("LANG_REVIT_FAMILY"),
                                   DefaultPosition = 4
                               },
                           new GridListColumnDefinition(@"GrossCount", Language.GetLang("LANG_PLANNED"), ListViewColumnDataFormat.Integer, 40)
                               {
                                   GroupName = Language.GetLang("LANG_OCCURRENCE"),
                                   DefaultPosition = 5
                               },
                           new GridListColumnDefinition(@"GaltenixOccurrencesComments", Language.GetLang("LANG_COMMENTS"))
                               {
                                   GroupName = Language.GetLang("LANG_OCCURRENCE"),
                                   HelpText = "List of comments on the ocurrences in galteNix.",
                                   DefaultPosition = 6
                               },
                           new GridListColumnDefinition(@"GaltenixOccurrencePriorities", Language.GetLang("LANG_PRIORITIES"))
                               {
                                   GroupName = Language.GetLang("LANG_OCCURRENCE"),
                                   HelpText = Language.GetLang("LANG_LIST_OF_PRIORITIES_ON_THE_OCCURRENCES_IN_GALTENIX"),
                                   DefaultPosition = 7
                               },
                           new GridListColumnDefinition(@"ModelCountTotal", Language.GetLang("LANG_DESIGNED"), ListViewColumnDataFormat.Integer, 40)
                               {
                                   GroupName = Language.GetLang("LANG_OCCURRENCE"),
                                   DefaultPosition = 8
                               },
                           new GridListColumnDefinition(@"DiffGrossModeledCount", Language.GetLang("LANG_DIFFERENCE"), ListViewColumnDataFormat.Integer, 40)
                               {
                                   GroupName = Language.GetLang("LANG_OCCURRENCE"),
                                   HelpText = Language.GetLang("LANG_DIFFERENCE_BETWEEN_PLAN_AND_DESIGN"),
                                   DefaultPosition = 9
                               }
                       };
        }

        /// <summary>
        /// Builds a new storage proxy on every read, with the responsibility list read from the
        /// registry at that moment, so a changed registry value takes effect the next time the
        /// property is read.
        /// </summary>
        protected override StorageArticle PlannedArticleStorage
        {
            get
            {
                var articleSettings = GetArticleAttributeDefinitions();

                var responsibilities = Registry.ReadStringArray(RegKeyArticleResponsibility);
                return plannedArticleStorageProxyFactory.Create(ArticleAttributeConfiguration.GaltenixAttributeKeyDefinition, articleSettings, responsibilities);
            }
        }

        /// <summary>
        /// Merges one room's modelled equipment, planned occurrences and articles into rows. The
        /// list of rows is only appended to, through AddRangeUnique, so rows from other rooms stay
        /// in place.
        /// </summary>
        protected void MergeEquipmentList(IRevitCommandData data, IEnumerable<RevitEquipmentListEntry> revitEquipment, IEnumerable<IAmPlannedOccurrence> occurrences, IEnumerable<Domain.Article> articles, AbstractRoom room, SpatialElement revitRoom)
        {
            // We are going to iterate over IMergedEquipmentContainer but create specialized sub classes upon
            // call back with this little trick. 
            var modelRoomRead = RoomRead.Preserve(revitRoom);
            // The model proxy looks into linked models for families only when
            // LookForFamiliesInLinkedModels is set; TypeInfoProvider then supplies key values and
            // preview images from it.
            var modelProxy = ModelProxy.Create(data, LookForFamiliesInLinkedModels);
            var typeInfoProvider = new TypeInfoProvider(modelProxy, ArticleAttributeConfiguration);

            // Every container that MergeEquipment creates is a row bound to this list and room,
            // and is told to refresh the context menu whenever it updates.
            Func<IMergedEquipmentContainer> factory = () => new ModelEquipmentViewModel(this, room, modelRoomRead, typeInfoProvider.GetKeyValue, typeInfoProvider.GetPreviewImage, itemPropertyMapper, ArticleAttributeConfiguration, GetFamilyFileManager())
            {
                Updated = row => RefreshContextMenu()
            };

            var mergeEquipment = new MergeEquipment(factory, ArticleAttributeConfiguration, RegKeyArticleResponsibility, typeInfoProvider);
            var matchedEquipment = mergeEquipment.GetMergedEquipment(data, revitEquipment, occurrences, articles);

            // Only ModelEquipmentViewModel results are kept. Each batch is ordered by link status
            // and then article label, matching the sort set up in the constructor.
            Equipment.AddRangeUnique(matchedEquipment.OfType<ModelEquipmentViewModel>()
                                                     .OrderBy(e => e.LinkSortStatus)
                                                     .ThenBy(e => e.GaltenixArticleLable));
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "just log any possible error then return 0")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This summary lists all equipment columns")]
        private List<AttributeDefinition> GetRoomAttributeDefinitions()
        {
            // The key attribute must be first and is always requested, even when no room column is
            // visible, because it is what RevitSpatialElementSyncManager matches on.
            var attribute = new List<AttributeDefinition>
                {
                    (AttributeDefinition)UniqueRoomAttributeConfiguration.GaltenixAttributeKeyDefinition //Mandatory: Must be key attribute!
                };

            var roomgridCols = from col in Columns.ColumnCollection
                               where col.ObjectPath.TechnicalEquals(RoomItemPath)
                               select col;

            // AddRangeUnique skips a column attribute that is already in the list, such as the key
            // attribute when it is also shown as a column.
            attribute.AddRangeUnique(roomgridCols.Select(col => (AttributeDefinition)col.MethodParameter));

            //House cleaning, only fake room's are standalone columns
            var standAloneRoomFakeColumns = from col in Columns.ColumnCollection.OfType<AttributeGridListViewColumnDefinition>().Select(col => col.AttributeDefinition)
                                            where col.StringId.StartsWith("fake_room", StringComparison.InvariantCultureIgnoreCase)
                                            select col;

            //We need to strip this of aggregate occurrence trait
            var relatedAttributes = standAloneRoomFakeColumns.Select(ad => itemPropertyMapper.GetPropertyRecursiveByIdForRelatedRelation(ad.StringId, o => o.Room));

            // The mapped fake_room attributes are added with plain AddRange, so no duplicate check
            // is made for them.
            attribute.AddRange(relatedAttributes);

            return attribute;
        }

        private IEnumerable<AttributeDefinition> GetArticleAttributeDefinitions()
        {
            // Union combines the visible article columns with every Galtenix database attribute of
            // the article configuration, dropping duplicates. AsList gives a concrete list that
            // the mapped fake_article attributes can be appended to.
            var attribute = Columns.ColumnCollection
                                   .Where(col => col.ObjectPath.TechnicalEquals(ArticleItemPath))
                                   .Select(col => (AttributeDefinition)col.MethodParameter)
                                   .Union(ArticleAttributeConfiguration.AllGaltenixDbAttributes)
                                   .AsList();

            //House cleaning, only fake article's are standalone columns
            var standAloneArticleFakeColumns = from col in Columns.ColumnCollection.OfType<AttributeGridListViewColumnDefinition>().Select(col => col.AttributeDefinition)
                                               where col.StringId.StartsWith("fake_article", StringComparison.InvariantCultureIgnoreCase)
                                               select col;
            //We need to strip this of aggregate occurrence trait

            var relatedAttributes = standAloneArticleFakeColumns.Select(ad => itemPropertyMapper.GetPropertyRecursiveByIdForRelatedRelation(ad.StringId, o => o.Article));

            attribute.AddRange(relatedAttributes);

            return attribute;
        }

        #region ISharedListCommandsProvider explicit impl
        /// <summary>
        /// These explicit members expose the inherited list commands through
        /// ISharedListCommandsProvider without adding new public members to this class.
        /// </summary>
        Frontend.Infrastructure.Commands.DelegateCommand ISharedListCommandsProvider.SelectEquipmentCommand { get { return SelectEquipmentCommand; } }
        Frontend.Infrastructure.Commands.DelegateCommand ISharedListCommandsProvider.OpenEquipmentListInGaltenixCommand { get { return OpenEquipmentListInGaltenixCommand; } }
        Frontend.Infrastructure.Commands.DelegateCommand ISharedListCommandsProvider.DeleteFromGaltenixCommand { get { return DeleteFromGaltenixCommand; } }
        Frontend.Infrastructure.Commands.DelegateCommand ISharedListCommandsProvider.AddToGaltenixCommand { get { return AddToGaltenixCommand; } }
        #endregion
    }
}
