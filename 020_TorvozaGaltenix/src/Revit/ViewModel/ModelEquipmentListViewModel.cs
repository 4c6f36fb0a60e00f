/*
 * Builds a Revit-side list that sets equipment planned in the database against family instances
 * placed in the model's rooms or spaces. Refreshing clears the list and queues an idle-time Run.
 * Run checks the configurations, loads database rooms (optionally narrowed by wildcard text on a
 * chosen attribute and by a model restriction) and matches them to the spatial elements returned
 * by the abstract GetModelItems. It then queues one task per linked room that loads planned
 * occurrences and model equipment, resolves articles and merges both into rows of Equipment.
 * Filter choices are read from the registry in the constructor, and the context menu is re-raised
 * whenever the selection or a row changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using AddIns;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Commands;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.ViewModel;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.AggregateOccurrence;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Language = Torvoza.Galtenix.Language.Language;

    /// <summary>
    /// Abstract because subclasses decide which spatial elements GetModelItems returns; the
    /// shared-list interface is met by forwarding commands that the base class supplies.
    /// </summary>
    public abstract class ModelEquipmentListViewModel :
        EquipmentListViewModel<ModelEquipmentViewModel>, ISharedListCommandsProvider
    {
        #region Fields

        /// <summary>
        /// ObjectPath value that marks a column as a room attribute, so GetRoomAttributeDefinitions
        /// can collect its definition.
        /// </summary>
        private const string RoomItemPath = "GaltenixRoom";
        /// <summary>
        /// ObjectPath value that marks a column as an article attribute, used by
        /// GetArticleAttributeDefinitions.
        /// </summary>
        private const string ArticleItemPath = "Article";

        /// <summary>
        /// Backing field for Selected, which is the single row whose own context menu is shown when
        /// fewer than two rows are in SelectedItems.
        /// </summary>
        private ModelEquipmentViewModel selected;
        /// <summary>
        /// Stays null until the constructor's first assignment; the setter relies on that null to
        /// skip the refresh on the first set.
        /// </summary>
        private RevitObjectFilter selectedModelObjectFilter;

        #endregion


        #region dependencies

        private readonly PlannedArticleStorageProxyFactory plannedArticleStorageProxyFactory;
        /// <summary>
        /// Kept for Run, which calls it with the configuration to use and LoadOccurrencesFilter to
        /// get the occurrence store.
        /// </summary>
        private readonly Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageAnyOccurrence>
        getOccurrenceServiceProvider;
        /// <summary>
        /// Resolves fake_room and fake_article attribute ids through the Room and Article
        /// relations, and is also handed to every row.
        /// </summary>
        private readonly IItemPropertyMapper<FakeAggregateOccurrence>
        itemPropertyMapper;
        /// <summary>
        /// Room attributes offered for text filtering; built once in the constructor and wrapped by
        /// FilterAttributes.
        /// </summary>
        private readonly IEnumerable<IAttributeDescriptor>
        filterattributes;

        #endregion

        public IAttributeDescriptor SelectedRoomAttribute { get; set; }

        /// <summary>
        /// Puts an empty string ahead of the attributes so the picker has a blank entry; a new
        /// CompositeCollection is built on every get.
        /// </summary>
        public CompositeCollection FilterAttributes
        {
            get
            {
                var cc = new CompositeCollection
                {
                    string.Empty,
                    new CollectionContainer { Collection = filterattributes }
                };

                return cc;
            }
        }

        #region Marriage commands

        public DelegateCommand UpdateRevitSelectedItemsCommand { get; set; }

        public DelegateCommand UpdateGaltenixSelectedItemsCommand { get; set; }

        #endregion

        /// <summary>
        /// Wires sorting, columns, filters restored from the registry and the commands, and
        /// subscribes to the plugin's CloseProject event.
        /// </summary>
        protected ModelEquipmentListViewModel(
           IRevitCommandData data,
           GaltenixRevitPlugin plugin,
           IAttributeConfigurationExtended articleAttributeConfiguration,
           IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider,
           IOccurrenceCategoryAttributeConfigurationProvider categoryAttributeConfigurationProvider,
           IOccurrenceAttributeConfigurationRepository occurrenceAttributeConfigurationRepository,
           PlannedArticleStorageProxyFactory plannedArticleStorageProxyFactory,

             Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageAnyOccurrence>
             getOccurrenceServiceProvider,
           Func<IAttributeConfiguration, IPlannedOccurrenceStorageInModel>
             getOccurrenceServiceProviderInModel,
           Func<ICanGetMergedCondigurationForCategory, bool, IAddonOccurrenceSyncer<RevitInstance>>
             getOccurrenceSyncer,

             IInjectionFactory<IColumnBuilder<ClassificationEntry>>
               classificationEntryColumnBuilderFactory,
             IInjectionFactory<IColumnBuilder<Article>>
               articleColumnBuilderFactory,
             IInjectionFactory<IColumnBuilder<FakeAggregateOccurrence>>
               fakeAggregateOccurrenceColumnBuilderFactoryFactory,
             IInjectionFactory<IColumnBuilder>
               externalOnlyColumnBuilderFactory,
           IItemPropertyMapper<FakeAggregateOccurrence>
               itemPropertyMapper,
             Lazy<IAttributeConfigurationEditViewModelFactory>
               configEditorViewModelFactory,
             Lazy<ICategorySelectionRegistryPersister>
               categorySelectionRegistryPersister,
             Lazy<IAttributeConfigurationFactory>
               attributeConfigurationFactory,
             IAttributeConfigurationGrouper
               attributeConfigurationGrouper,
             Lazy<Desktop.Common.Files.IFilePersisterServiceFactory>
               filePersisterServiceFactory,
             IInjectionFactory<IItemCategoryAttributeConfigurationProvider>
               mergedConfigProvider,
             IInjectionFactory<ICategoryConfigurationGroupFactory>
               categoryConfigurationGroupFactory,
             IInjectionFactory<IDocumentCategoryCache>
               categoryCache,
             Func<IAttributeConfigurationExtended, ICanGetMergedCondigurationForCategory,
               Torvoza.Galtenix.Addins.OccurrenceSync.Model.ICanMatchOccurrences<RevitInstance>> buildOccurrenceMatcher) :
                 base(data, articleAttributeConfiguration, defaultAttributeConfigurationProvider,
                     categoryAttributeConfigurationProvider, occurrenceAttributeConfigurationRepository,
                     getOccurrenceServiceProvider,
                   getOccurrenceServiceProviderInModel,
                   getOccurrenceSyncer,
                   classificationEntryColumnBuilderFactory,
                   articleColumnBuilderFactory,

                   externalOnlyColumnBuilderFactory,

                     configEditorViewModelFactory,
                     categorySelectionRegistryPersister,
                   attributeConfigurationFactory,
                   attributeConfigurationGrouper,
                   filePersisterServiceFactory,
                   mergedConfigProvider,
                   categoryConfigurationGroupFactory,
                   categoryCache,
                   buildOccurrenceMatcher)
        {
            // Stored for use outside the constructor; the other factories are passed only to the
            // base class.
            this.plannedArticleStorageProxyFactory = plannedArticleStorageProxyFactory;
            this.getOccurrenceServiceProvider = getOccurrenceServiceProvider;
            this.itemPropertyMapper = itemPropertyMapper;


            // The default view sorts rows by LinkSortStatus, then GaltenixArticleLable; these
            // strings are binding paths and must match property names on ModelEquipmentViewModel.
            var defview = System.Windows.Data.CollectionViewSource.GetDefaultView(Equipment);
            defview.SortDescriptions.Add(new SortDescription("LinkSortStatus", ListSortDirection.Ascending));
            defview.SortDescriptions.Add(new SortDescription("GaltenixArticleLable", ListSortDirection.Ascending));

            {
                // Default columns must be set on the builder before the column manager is created,
                // or the manager is built without them.
                var builder = fakeAggregateOccurrenceColumnBuilderFactoryFactory.Create();

                builder.SetDefaultColumns(GetDefaultColumns());

                // The manager is created under the key "EquipmentReport";
                // GetRoomAttributeDefinitions and GetArticleAttributeDefinitions later read its
                // ColumnCollection.
                Columns = builder.CreateColumnManager("EquipmentReport");
            }

            // Looked up by binding path, so it matches the first entry of GetDefaultColumns.
            CurrentSortColumn = Columns.GetByBindingPath("ModelRoomNumber");

            // Set filter of model objects

            ModelFilters = RevitObjectFilter.All;

            // The saved item filter is matched by the text of its Type; if nothing matches, for
            // example on first use, the first filter is taken.
            ItemFilters = EquipmentListViewModel.ItemFilter.All;
            SelectedItemFilter = ItemFilters.FirstOrDefault(
                f => f.Type.ToString() == Registry.ReadString(Registry.Key.ModelEquipmentItemFilter)
            ) ?? ItemFilters[0];

            // Matched by the invariant text of Index, falling back to ModelFilters[2], so the list
            // needs at least three filters. This first set leaves previous null, so no refresh
            // runs; that matters because RefreshCommand is only assigned further down this
            // constructor.
            SelectedModelObjectFilter = ModelFilters.FirstOrDefault(
                f => f.Index.ToString(System.Globalization.CultureInfo.InvariantCulture)
                    == Registry.ReadString(Registry.Key.ModelEquipmentRevitFilter)
            ) ?? ModelFilters[2];


            // Must run before SelectedRoomAttribute is restored, since that lookup searches this
            // list.
            filterattributes = GetRoomFilterTextAttributes.BuildSearcheableAttributes();

            // Becomes null when the saved StringId is missing or not in the list, and Run then
            // applies no text filter.
            SelectedRoomAttribute =
                filterattributes.FirstOrDefault(filter => filter.StringId == Registry.ReadString(Registry.Key.GaltenixRoomFilterField));
            // The text is only used on the next Run; setting it here does not refresh.
            GaltenixFilter = Registry.ReadString(Registry.Key.GaltenixRoomFilter);

            // Any add or remove in the selection re-raises ContextMenuItems, so bulk actions
            // appear or vanish with a multi-selection.
            SelectedItems = new ObservableCollection<ModelEquipmentViewModel>();
            SelectedItems.CollectionChanged += (sender, args) => { OnPropertyChanged("ContextMenuItems"); };
            // Cancels this list's pending one-time tasks first, so per-room tasks from an earlier
            // run cannot add rows after Clear; Run is then queued with the active document and its
            // selection.
            RefreshCommand = new RevitDelegateCommand(p => {
                GaltenixRevitPlugin.CancelAllOneTimeTasks(this);
                Equipment.Clear();
                GaltenixRevitPlugin.EnqueueOneTimeTask(o => { Run(new RevitIdlingCommandData(o.ActiveUIDocument.Document), o.ActiveUIDocument.Selection); }, this, Language.GetLang("LANG_UPDATING"));
            });
            // Kept in a local so WindowCloseCommand can detach the same delegate from
            // CloseProject.
            EventHandler closeProjectHandler = (sender, args) => { Close(); };
            plugin.CloseProject += closeProjectHandler;
            // Cancels pending tasks and unsubscribes; without this, CloseProject would keep
            // calling Close on a window that is already closed.
            WindowCloseCommand = new RevitDelegateCommand(o => {
                GaltenixRevitPlugin.CancelAllOneTimeTasks(this);
                plugin.CloseProject -= closeProjectHandler;
            });
            // Applies the Galtenix-side update to every row in SelectedItems.
            UpdateGaltenixSelectedItemsCommand = new RevitDelegateCommand(o => { UpdateAllGaltenix(SelectedItems); });
            UpdateRevitSelectedItemsCommand =
                new RevitDelegateCommand(obj =>
                {
                    // Syncs both directions, limited to the selected rows; SolveAmbiguities is
                    // added only when SolveAmbiguityOnDataSync is true, so with it false the modes
                    // are Both | SelectedOnly | None.
                    SyncEquipment(SelectedItems, SyncOccurrencesModes.Both |
                                                          SyncOccurrencesModes.SelectedOnly |
                                                          ((SolveAmbiguityOnDataSync)
                                                              ? SyncOccurrencesModes.SolveAmbiguities
                                                              : SyncOccurrencesModes.None),
                      Language.GetLang("LANG_UPDATE_GALTENIX_EQUIPMENT"));

                });
        }

        public ObservableCollection<ModelEquipmentViewModel> SelectedItems { get; set; }


        #region Properties

        /// <summary>
        /// Setting a row re-raises ContextMenuItems because the single-row menu comes from this
        /// row.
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
        /// Filled asynchronously by the UniqueRoomAttributeConfiguration setter and null until that
        /// task succeeds; Run adds it to the database filter when set.
        /// </summary>
        public LinkRoomViewModelBase.ModelFilterInfo ModelFilter { get; private set; }

        /// <summary>
        /// With two or more rows, a bulk entry is offered only when every selected row supports it.
        /// For example, if one row can delete from Revit and another has none of the Revit flags,
        /// LANG_UPDATE_REVIT is left out. With zero or one row in SelectedItems, the menu comes
        /// from Selected, or is empty if that is null.
        /// </summary>
        public IEnumerable<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                // Exactly one selected row falls through to Selected, because a single row can
                // offer more than the two bulk actions.
                if (SelectedItems.Count > 1)
                {
                    if (SelectedItems.All(vm => vm.CanAddMissingEquipment || vm.CanDeleteFromRevit))
                    {
                        yield return new ContextMenuItemViewModel(Language.GetLang("LANG_UPDATE_REVIT"), UpdateRevitSelectedItemsCommand);
                    }

                    if (SelectedItems.All(vm => vm.CanDeleteFromGaltenix || vm.CanAddToGaltenix || vm.CanUpdateGaltenix))
                    {
                        yield return new ContextMenuItemViewModel(Language.GetLang("LANG_UPDATE_GALTENIX"), UpdateGaltenixSelectedItemsCommand);
                    }
                }
                else if (Selected != null)
                {
                    foreach (var item in Selected.ContextMenuItems)
                    {
                        yield return item;
                    }
                }
            }
        }

        public IColumnManager Columns { get; set; }
        public IGridListViewColumnDefinition CurrentSortColumn { get; set; }

        /// <summary>
        /// Built on each get, so it follows the current language.
        /// </summary>
        public string WindowTitle
        {
            get { return Language.GetLang("LANG_PLANNED_VS_DESIGNED_EQUIPMENT"); }
        }

        /// <summary>
        /// Each set writes the index to the registry; a refresh runs only when a filter was already
        /// set, which keeps the constructor's initial assignment from reloading.
        /// </summary>
        public RevitObjectFilter SelectedModelObjectFilter
        {
            get { return selectedModelObjectFilter; }
            set
            {
                var previous = selectedModelObjectFilter;
                selectedModelObjectFilter = value;
                Registry.WriteString(Registry.Key.ModelEquipmentRevitFilter, value.Index.ToString());
                if (previous != null)
                {
                    RefreshCommand.Execute(null);
                }
                // Raised after the refresh is queued, so the binding sees the new value while Run
                // waits for idle time.
                OnPropertyChanged("SelectedModelObjectFilter");
            }
        }

        public ObservableCollection<RevitObjectFilter> ModelFilters { get; }

        /// <summary>
        /// Setting the configuration queues an idle task that recomputes ModelFilter against the
        /// active document.
        /// </summary>
        public override IAttributeConfigurationExtended UniqueRoomAttributeConfiguration
        {
            get { return base.UniqueRoomAttributeConfiguration; }
            protected set
            {
                base.UniqueRoomAttributeConfiguration = value;

                // If ModelNameNotSetException is thrown, a dialog is shown and ModelFilter keeps
                // its earlier value, so Run uses the old restriction or none.
                GaltenixRevitPlugin.EnqueueOneTimeTask(application =>
                {
                    try
                    {
                        ModelFilter = ModelNameAttribute.CheckForModelRestriction(
                                     new RevitIdlingCommandData(application.ActiveUIDocument.Document),
                                     UniqueRoomAttributeConfiguration);

                        OnPropertyChanged("ModelFilter");

                    }
                    catch (ModelNameNotSetException)
                    {
                        TaskDialog.Show(Language.GetLang("LANG_THE_CONFIGURATION_YOU_ARE_USING_REQUIRES_A_MODEL"),
                                        Language.GetLang("LANG_MODEL_NAME_IS_REQUIRED"));
                    }
                });
            }
        }
        /// <summary>
        /// Free text for the room search; '*' acts as a wildcard, and without one the text matches
        /// anywhere in the value.
        /// </summary>
        public string GaltenixFilter { get; set; }

        /// <summary>
        /// Both flags are constant true; they expose nothing that varies.
        /// </summary>
        public bool IsUpdateModelEnabled => true;
        public bool IsSyncDataEnabled => true;



        /// <summary>
        /// Binding paths here must exist on the row view model; ModelRoomNumber is also the
        /// constructor's default sort column. Positions run from 1 to 9 in list order.
        /// </summary>
        private static List<IGridListViewColumnDefinition> GetDefaultColumns()
        {
            var list = new List<IGridListViewColumnDefinition> {
                new GridListColumnDefinition("ModelRoomNumber", Language.GetLang("LANG_REVIT_ROOM_NUMBER")) {GroupName = Language.GetLang("LANG_REVIT_ROOM"), DefaultPosition = 1},
                new GridListColumnDefinition("ModelRoomName", Language.GetLang("LANG_REVIT_ROOM_NAME")) {GroupName = Language.GetLang("LANG_REVIT_ROOM"), DefaultPosition = 2},

                new GridListColumnDefinition("RevitFamilyLable", Language.GetLang("LANG_FAMILY")) {GroupName = Language.GetLang("LANG_REVIT_FAMILY"), DefaultPosition = 3},
                new GridListColumnDefinition("RevitTypeLable", Language.GetLang("LANG_TYPE")) {GroupName = Language.GetLang("LANG_REVIT_FAMILY"), DefaultPosition = 4},

                new GridListColumnDefinition("GrossCount",Language.GetLang("LANG_PLANNED"),ListViewColumnDataFormat.Number,40,ListViewColumnIncludeOption.Default){GroupName=Language.GetLang("LANG_OCCURRENCE"),DefaultPosition=5},
                new GridListColumnDefinition("GaltenixOccurrencesComments", Language.GetLang("LANG_COMMENTS")){GroupName = Language.GetLang("LANG_OCCURRENCE"), HelpText="List of comments on the ocurrences in galteNix.", DefaultPosition=6},
                new GridListColumnDefinition("GaltenixOccurrencePriorities", Language.GetLang("LANG_PRIORITIES")) {GroupName = Language.GetLang("LANG_OCCURRENCE"), HelpText = Language.GetLang("LANG_LIST_OF_PRIORITIES_ON_THE_OCCURRENCES_IN_GALTENIX"), DefaultPosition=7},
                new GridListColumnDefinition("ModelCountTotal", Language.GetLang("LANG_DESIGNED"), ListViewColumnDataFormat.Number, 40, ListViewColumnIncludeOption.Default) {GroupName = Language.GetLang("LANG_OCCURRENCE"), DefaultPosition=8},
                new GridListColumnDefinition("DiffGrossModeledCount", Language.GetLang("LANG_DIFFERENCE"), ListViewColumnDataFormat.Number, 40, ListViewColumnIncludeOption.Default) {GroupName = Language.GetLang("LANG_OCCURRENCE"), HelpText = Language.GetLang("LANG_DIFFERENCE_BETWEEN_PLAN_AND_DESIGN"), DefaultPosition=9}
            };

            return list;
        }

        /// <summary>
        /// The room key definition comes first and is always present. Room-path column definitions
        /// are added only if not already there; fake_room attributes are resolved through the Room
        /// relation and appended without a duplicate check.
        /// </summary>
        private List<AttributeDefinition> GetRoomAttributeDefinitions()
        {
            var result = new List<AttributeDefinition>
            {
                (AttributeDefinition) UniqueRoomAttributeConfiguration
                    .GaltenixAttributeKeyDefinition
            };
            // MethodParameter is cast to AttributeDefinition, so each column with the room path
            // must carry one there.
            var collection =
                Columns.ColumnCollection.Where(
                    col => col.ObjectPath.TechnicalEquals(RoomItemPath));
            result.AddRangeUnique(collection.Select(col => (AttributeDefinition)col.MethodParameter));
            // The fake_room prefix is matched case-insensitively, so "Fake_Room_x" counts as well.
            var equip = Columns.ColumnCollection.OfType<AttributeGridListViewColumnDefinition>().Select(col => col.AttributeDefinition)
                            .Where(d => d.StringId.StartsWith("fake_room", StringComparison.InvariantCultureIgnoreCase));
            var faketables = equip.Select(ad => itemPropertyMapper.GetPropertyRecursiveByIdForRelatedRelation(ad.StringId, o => o.Room));
            result.AddRange(faketables);

            return result;
        }

        /// <summary>
        /// Joins article-path column definitions with every database attribute of the article
        /// configuration through Union, then appends fake_article attributes resolved through the
        /// Article relation.
        /// </summary>
        private IEnumerable<AttributeDefinition> GetArticleAttributeDefinitions()
        {
            var result =
                Columns.ColumnCollection.Where(
                    col => col.ObjectPath.TechnicalEquals(ArticleItemPath))
                    .Select(col => (AttributeDefinition)col.MethodParameter).Union(ArticleAttributeConfiguration.AllGaltenixDbAttributes).AsList();
            var equip = Columns.ColumnCollection.OfType<AttributeGridListViewColumnDefinition>().Select(col => col.AttributeDefinition)
                .Where(d => d.StringId.StartsWith("fake_article", StringComparison.InvariantCultureIgnoreCase));
            var faketables = equip.Select(ad => itemPropertyMapper.GetPropertyRecursiveByIdForRelatedRelation(ad.StringId, o => o.Article));
            result.AddRange(faketables);
            return result;

        }

        #endregion

        #region Methods

        /// <summary>
        /// Subclasses return the model rooms or spaces for the chosen object filter; Run matches
        /// them against the database rooms.
        /// </summary>
        public abstract IEnumerable<SpatialElement> GetModelItems(Torvoza.Galtenix.Revit.RevitServices.RevitObjectFilter.RevitObjectFilterType roomFilter, IRevitCommandData data, Selection selection);

        /// <summary>
        /// Runs inside an idle task. Each missing configuration shows a dialog and stops the run
        /// before any database work, leaving Equipment empty after the refresh's Clear.
        /// </summary>
        private void Run(IRevitCommandData data, Selection selection)
        {
            if (UniqueRoomAttributeConfiguration == null)
            {
                TaskDialog.Show(Language.GetLang("LANG_INVALID_ROOM_CONFIGURATION"), Language.GetLang("LANG_INVALID_ROOM_CONFIGURATION_INSTRUCTION"));
                return;
            }

            if (ArticleAttributeConfiguration == null)
            {
                TaskDialog.Show(Language.GetLang("LANG_INVALID_ITEM_CONFIGURATION_TITLE"),
                                Language.GetLang("LANG_INVALID_ITEM_CONFIGURATION_INSTRUCTION"));
                return;
            }

            if (UniqueRoomAttributeConfiguration.ExternalAttributeKeyDefinition == null)
            {
                TaskDialog.Show(Language.GetLang("LANG_INVALID_ROOM_CONFIGURATION"),
                                Language.GetLang("LANG_KEY_ATTRIBUTE_TO_FIND_ROOMS_DOES_NOT_EXIST"));
                return;
            }

            if (InstanceAttributeConfiguration == null)
            {
                TaskDialog.Show(Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_TITLE"),
                                Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_INSTRUCTION"));
                return;
            }

            // Instead of stopping, a missing article key on the model side leads to the type
            // shared parameters being created in the current document.
            if (ArticleAttributeConfiguration.ExternalAttributeKeyDefinition == null)
            {
                ArticleAttributeConfiguration.CreateTypeSharedParameters(null, data.Document);
            }

            var attributeDefinitions = GetRoomAttributeDefinitions();

            ProgressText = Language.GetLang("LANG_GETTING_ROOM_FROM_GALTENIX");

            // Rooms come from the shared project instance's RoomBuilder, not from an injected
            // service.
            var builder = ProjectBase.CurrentInstance.RoomBuilder;

            DbFilter dbFilter=null;
            var revitObjectFilterType = SelectedModelObjectFilter.Index;

            // Text filtering needs both a database-backed attribute and non-empty text. A blank
            // attribute or a non-database attribute skips it.
            if(SelectedRoomAttribute?.Attribute is DbAttributeDefinition dbatt && !string.IsNullOrEmpty(GaltenixFilter))
            {
                string searchstring;

                // With a '*', each one becomes '%': "A*1" becomes "A%1". Without one the text is
                // wrapped: "101" becomes "%101%". Backslashes are doubled in both cases, so a
                // literal backslash is not read as the LIKE escape character.
                if (GaltenixFilter.Trim().Contains("*",StringComparison.OrdinalIgnoreCase))
                {
                    searchstring = GaltenixFilter.Trim().Replace("*", "%").Replace("\\", "\\\\");
                }
                else
                {
                    searchstring = "%" + GaltenixFilter.Trim().Replace("\\", "\\\\") + "%";
                }

                // ILIKE is PostgreSQL's case-insensitive LIKE, so "a%1" also matches "A-01".
                var dbfilter = new DbFilterAttribute(dbatt, "ILIKE", searchstring);

                dbFilter = new DbFilter(dbfilter);
            }

            // The model restriction is combined with AND; dbFilter may still be null here when no
            // text filter was built.
            if (ModelFilter != null)
            {
                dbFilter = DbFilter.And(dbFilter, ModelFilter.ModelFilter);
            }

            var galtenixRooms = builder.GetItems(attributeDefinitions, dbFilter);

            ProgressText = Language.GetLang("LANG_GETTING_ROOM_SPACES_FROM_REVIT");

            // Model items are read with the filter index captured before the database query.
            var modelItems = GetModelItems(revitObjectFilterType, data, selection);

            var revitWrapperSyncMatcher =
                new RevitSpatialElementSyncManager<Room>(UniqueRoomAttributeConfiguration);

            // Only the Linked part of the match result is used below; rooms found on one side only
            // add no rows.
            var result = revitWrapperSyncMatcher.SyncMatch(galtenixRooms, modelItems, data,
                                                                   false);

            var configurationToUse = GetConfigurationToUse(data);
            // A null store is treated as fatal and throws, unlike the configuration checks, which
            // show a dialog and return.
            var occurrenceStorage = getOccurrenceServiceProvider(configurationToUse, LoadOccurrencesFilter);

            if (occurrenceStorage == null)
            {
                throw new InvalidOperationException("Unable to get Occurrence storage service");
            }

            //1. getting all rooms 
            var rooms = result.Linked;


            // Each linked room gets its own one-time task owned by this list, so the UI stays
            // responsive between rooms and a refresh can cancel rooms not yet processed. idx and
            // rooms.Count feed the progress text.
            rooms.ForEach(
                (room, idx) => GaltenixRevitPlugin.EnqueueOneTimeTask(o =>
                {
                    ProgressText = string.Format(Language.GetLang("LANG_GETTING_EQUIPMENT_ROOM"), idx, rooms.Count);


                    //2. First step is to retrieve all the related occurences in Galtenix for the room.
                    //All the occurences in the room are considered planned.


                    var galtenixRoom = room.GaltenixItem;
                    // Every occurrence stored for the room counts as planned.
                    var plannedOccurrences = occurrenceStorage.FetchFromDb(galtenixRoom);
                    //3. Second step involves retrieving all the Families in the Room.
                    var revitEquipment = GetRevitEquipment(room.ExternalElement.RevitElement, new RevitIdlingCommandData(o.ActiveUIDocument.Document));
                    // A null equipment result skips the room, as does a room with neither model
                    // equipment nor planned occurrences.
                    if (revitEquipment == null)
                        return;

                    if (!revitEquipment.Any() && !plannedOccurrences.Any())
                        return;

                    // The article key of each entry is read from its type, using the document of
                    // the entry's first instance, so every entry needs at least one instance.
                    var elementValues = from RevitEquipmentListEntry element in revitEquipment let value = RevitUtils.GetElementValue(element.Instances.First().Document, element.Type, ArticleAttributeConfiguration.ExternalAttributeKeyDefinition).Value select value;

                    // Articles are resolved from the model key values together with the planned
                    // occurrences.
                    var articles = GetGaltenixArticles(elementValues, plannedOccurrences);


                    //4. The families and the planned occurrences are merged with their articles and added to the view
                    MergeEquipmentList(data, revitEquipment, plannedOccurrences, articles, galtenixRoom, room.ExternalElement.RevitElement);

                    // Raised after each room because rows arrive incrementally and the bulk
                    // commands depend on them.
                    UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
                    UpdateAllModelCommand.RaiseCanExecuteChanged();
                    SyncAllDataCommand.RaiseCanExecuteChanged();
                }, this));
        }

        /// <summary>
        /// Removes the row only from the list; nothing in the model or database is changed.
        /// </summary>
        public override void RemoveItemFromEquipmentList(Frontend.WPF.ViewModel.ViewModelBase item)
        {
            Equipment.Remove(item);
        }

        public override void RefreshContextMenu()
        {
            OnPropertyChanged("ContextMenuItems");
        }


        #endregion


        /// <summary>
        /// A new proxy is created on every get, from the current columns and the responsibility
        /// options stored in the registry.
        /// </summary>
        protected override StorageArticle PlannedArticleStorage
        {
            get
            {
                var attributeDefinitions = GetArticleAttributeDefinitions();

                var options = Registry.ReadStringArray(RegKeyArticleResponsibility);

                return plannedArticleStorageProxyFactory.Create(
                  ArticleAttributeConfiguration.GaltenixAttributeKeyDefinition, attributeDefinitions, options);
            }
        }


        #region Merging Equipment List

        /// <summary>
        /// Merges one room's model equipment and planned occurrences into rows and adds them to
        /// Equipment.
        /// </summary>
        protected void MergeEquipmentList(IRevitCommandData data, IEnumerable<RevitEquipmentListEntry> revitEquipment, IEnumerable<IAmPlannedOccurrence> occurrences,
                                          IEnumerable<Article> articles, AbstractRoom room, SpatialElement revitRoom)
        {
            // The room's values are captured once and shared by every row created for this room.
            var modelRoomRead = RoomRead.Preserve(revitRoom);
            // LookForFamiliesInLinkedModels decides whether families are also looked up in linked
            // models.
            var proxy = ModelProxy.Create(data, LookForFamiliesInLinkedModels);
            var typeInfoProvider = new TypeInfoProvider(proxy, ArticleAttributeConfiguration);

            // MergeEquipment calls this factory for each new row; each row refreshes the context
            // menu when it reports an update.
            Func<IMergedEquipmentContainer> createRow = () => new ModelEquipmentViewModel(this, room, modelRoomRead,
                                          typeInfoProvider.GetKeyValue, typeInfoProvider.GetPreviewImage,
                                          itemPropertyMapper,
                                          ArticleAttributeConfiguration, GetFamilyFileManager())
            {
                Updated = row =>
                {
                    RefreshContextMenu();
                }
            };

            var mergeEquipment = new MergeEquipment(createRow, ArticleAttributeConfiguration, RegKeyArticleResponsibility, typeInfoProvider);

            var merged = mergeEquipment.GetMergedEquipment(data, revitEquipment, occurrences, articles);
            // Only ModelEquipmentViewModel rows are kept, ordered like the default view's sort;
            // AddRangeUnique leaves out rows already in Equipment.
            Equipment.AddRangeUnique(
                merged.OfType<ModelEquipmentViewModel>().OrderBy(e => e.LinkSortStatus).ThenBy(e => e.GaltenixArticleLable));
        }

        #endregion

        /// <summary>
        /// These explicit members forward to commands supplied by the base class, so the shared
        /// toolbar binds to the same instances.
        /// </summary>
        DelegateCommand ISharedListCommandsProvider.SelectEquipmentCommand => SelectEquipmentCommand;

        DelegateCommand ISharedListCommandsProvider.OpenEquipmentListInGaltenixCommand => OpenEquipmentListInGaltenixCommand;

        DelegateCommand ISharedListCommandsProvider.DeleteFromGaltenixCommand => DeleteFromGaltenixCommand;

        DelegateCommand ISharedListCommandsProvider.AddToGaltenixCommand => AddToGaltenixCommand;
    }
}
