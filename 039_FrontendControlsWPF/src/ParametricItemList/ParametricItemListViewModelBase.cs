/*
 * Drives a paged, asynchronously loaded list of DbParametricItem rows shown through view models,
 * with columns, filtering, sorting and Excel export. Columns are built lazily on first read of
 * ColumnBuilder or ColumnDefinitions, which also installs the column filter manager. Initialize
 * runs subscription, setup and first load once. ReloadAll replaces the async list with a fresh
 * provider built from the combined filters and current sort. Each loaded page is wrapped in view
 * models, appended to Items and, once the async list reports completion, announced through
 * DataLoaded. Column filter changes always reload, and view sort changes reload unless
 * ClientSideSorting is true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Frontend.Controls.WPF.AsyncList;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.Footer;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.GridListView.ColumnFilters;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.Initialization;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Container = Frontend.Infrastructure.DI.Container;

namespace Frontend.Controls.WPF.ParametricItemList
{
    /// <summary>
    /// Binds the generic base to a new ParametricItemListView and adds column editing.
    /// </summary>
    public abstract class ParametricItemListViewModelBase<TItem, TVmItem> : ParametricItemListViewModelBase<TItem, TVmItem, ParametricItemListView>, IListWithBasicCommands
        where TItem : DbParametricItem where TVmItem : ParametricItemListItemViewModelBase<TItem>
    {
        protected ParametricItemListViewModelBase(ParametricItemListConfiguration configuration, IColumnBuilder<TItem> columnBuilder, IParametricItemViewModelFactory<TItem, TVmItem> viewModelFactory, Lists.IListExporter listExporter) : base(new ParametricItemListView(), configuration, columnBuilder, viewModelFactory)
        {
        }

        public void EditColumns()
        {
            // The WaitCursor is disposed when the block ends, even if EditColumns throws.
            using (new WaitCursor())
            {
                View.EditColumns();
            }
        }
    }

    public static class SortDescriptionCollectionExtensions
    {
        /// <summary>
        /// Null input gives null; an empty collection gives an empty OrderByCollection; entries
        /// keep their order.
        /// </summary>
        public static OrderByCollection ToOrderByCollection(this SortDescriptionCollection collection)
        {
            if (collection == null)
            {
                return null;
            }

            var retValue = new OrderByCollection();

            foreach (var c in collection)
            {
                // Any direction other than Ascending maps to Descending.
                var direction = (c.Direction == ListSortDirection.Ascending ? OrderByDirection.Ascending : OrderByDirection.Descending);
                retValue.Add(new OrderByDescription(c.PropertyName, direction));
            }

            return retValue;
        }
    }

    public abstract class ParametricItemListViewModelBase<TItem, TVmItem, TView> : ViewModelBase<TView>, IInitializable, Ninject.IInitializable, INeedExternalInitialization
        where TItem : DbParametricItem
        where TVmItem : ParametricItemListItemViewModelBase<TItem>
        where TView : IMultipleSelectionListView
    {
        private readonly IColumnBuilder<TItem> columnBuilder;
        /// <summary>
        /// Read only when CreateAsyncList builds a new collection, so a change through SetPageSize
        /// applies from the next reload.
        /// </summary>
        private int pageSize;
        private AsyncListWrapper<TItem> asyncList;
        private SortDescriptionCollection sortDescription;
        /// <summary>
        /// Stays null until ConfigureColumnBuilder runs, and ColumnBuilder uses that null to decide
        /// whether to configure.
        /// </summary>
        private IColumnManager columnDefinitions;
        private IColumnFilterManager<TItem> columnFilterManager;
        public WeakEvent<KeyCommand> KeyCommand { get; set; } = new WeakEvent<KeyCommand>();
        public WeakEvent<IEnumerable<TItem>> DataLoaded { get; set; } = new WeakEvent<IEnumerable<TItem>>();

        /// <summary>
        /// Guards Initialize so concurrent callers run the setup steps once.
        /// </summary>
        private readonly object initLocker = new object();

        protected ParametricItemListViewModelBase(TView view, ParametricItemListConfiguration configuration, IColumnBuilder<TItem> columnBuilder, IParametricItemViewModelFactory<TItem, TVmItem> viewModelFactory) : base(view)
        {
            this.columnBuilder = columnBuilder;
            this.ViewModelFactory = viewModelFactory;

            pageSize = configuration.DefaultPageSize;

            // Without a context filter, NavigationFilter stays null and CreateListFilter skips it.
            if (configuration.ContextFilter != null)
            {
                NavigationFilter = configuration.ContextFilter;
            }

            Items = new SuspendableObservableCollection<TVmItem>();
            MultiSelection = configuration.Multiselect;

            // These handlers are attached at construction, not in OnSubscribeToEvents, so they are
            // active before Initialize.
            view.SortChanged += ViewSortChanged;
            view.OnKeyCommand += OnKeyCommand;

            ClearColumnFilterCommand = new DelegateCommand(ClearColumnFilterCommandExecute, ClearColumnFilterCanExecute);
            ExportToExcelCommand = new DelegateCommand<string>(ExportToExcel, CanExportToExcel);

            AllowColumnSorting = true;
            AllowColumnFiltering = true;
        }

        public virtual ICustomSorterProvider SortingProvider
        {
            get
            {
                return null;
            }
        }

        public virtual bool ClientSideSorting
        {
            get
            {
                return false;
            }
        }

        public SuspendableObservableCollection<TVmItem> Items { get; }
        // Command for reloading items in list
        public DelegateCommand RebuildItems { get; set; }

        public IColumnManager ColumnDefinitions
        {
            get
            {
                if (columnDefinitions == null)
                {
                    // The value is discarded: reading ColumnBuilder runs ConfigureColumnBuilder,
                    // which assigns columnDefinitions as a side effect.
                    var r = ColumnBuilder;
                }

                return columnDefinitions;
            }
            private set
            {
                columnDefinitions = value;
            }
        }

        public AsyncListControllerViewModel<TItem> ListController { get; protected set; }
        public bool MultiSelection { get; protected set; }
        public bool AllowColumnSorting { get; set; }
        public bool AllowColumnFiltering { get; protected set; }

        public virtual IList<ContextMenuItemViewModel> ContextMenuItems => null;

        public virtual IGridListViewColumnDefinition CurrentSortColumn => null;

        public SortDescriptionCollection SortDescription
        {
            get
            {
                return sortDescription;
            }
            set
            {
                // This only stores the value and calls the hook; unlike ViewSortChanged it does
                // not reload, so the new sort reaches the data on the next CreateAsyncList.
                sortDescription = value;
                OnSortDescriptionChanged(sortDescription);
            }
        }

        public ICollection<AttributeDefinition> CurrentAttributesInList
        {
            get
            {
                // Builds the columns on first use, and keeps only the definitions that are
                // AttributeDefinition instances.
                return GetAttributeDefinitions().OfType<AttributeDefinition>().ToList();
            }
        }

        public IColumnFilterManager<TItem> ColumnFilterManager
        {
            get
            {
                return columnFilterManager;
            }
            private set
            {
                // The old manager is detached before the new one is attached, so only one manager
                // can trigger OnColumnFilterChanged.
                if (columnFilterManager != null)
                {
                    columnFilterManager.FilterChanged -= OnColumnFilterChanged;
                }

                columnFilterManager = value;
                ColumnFilterManager.FilterChanged += OnColumnFilterChanged;
                // The summary is taken at assignment; OnColumnFilterChanged updates ColumnFilter
                // but not Filters.
                Filters = ColumnFilterManager.GetFilterSummary();
            }
        }

        public DelegateCommand ClearColumnFilterCommand { get; }
        public DelegateCommand<string> ExportToExcelCommand { get; }

        public bool IsInitialized { get; private set; }

        public string Filters { get; set; }

        public ParametricItemListFooterViewModel Footer { get; set; }
        /// <summary>
        /// Resolved from the container on every access, not cached; ExportToExcel uses ?. so a null
        /// result skips the export.
        /// </summary>
        protected Lists.IListExporter ListExporter => Container.Instance.Get<Lists.IListExporter>(true);
        protected IParametricItemViewModelFactory<TItem, TVmItem> ViewModelFactory { get; }
        protected IColumnBuilder<TItem> ColumnBuilder
        {
            get
            {
                // Configures the columns once; after that columnDefinitions is non-null and the
                // builder is returned as is.
                if (columnDefinitions == null)
                {
                    ConfigureColumnBuilder();
                }

                return columnBuilder;
            }
        }

        protected Action<IColumnBuilder<TItem>> ColumnBuilderAction { get; set; }
        protected DbFilter SearchFilter { get; set; }
        protected DbFilter NavigationFilter { get; set; }
        protected DbFilter ConditionFilter { get; set; }
        protected DbFilter ColumnFilter { get; set; }

        protected abstract IItemsProvider<TItem> CreateItemsProvider();

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Initialize()
        {
            // Double-checked locking: the unlocked test skips the lock once done, and the locked
            // test stops a second thread that waited. IsInitialized is set last, so if a step
            // throws it stays false and a later call runs the steps again.
            if (IsInitialized)
            {
                return;
            }

            lock (initLocker)
            {
                if (IsInitialized)
                {
                    return;
                }

                OnSubscribeToEvents();
                OnInitialize();
                OnInitialDataLoad();
                IsInitialized = true;
            }
        }

        public virtual void ExportToExcel(string title)
        {
            // Only view models already in Items are exported, so rows from pages not yet loaded
            // are left out.
            var items = Items.Select(x => x.Item).Cast<object>().ToList();
            ListExporter?.ExportToExcelFromList(title, ColumnDefinitions.ColumnCollection, items);
        }

        protected override void HandleWindowClosing()
        {
            base.HandleWindowClosing();
            OnUnsubscribeFromEvents();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // RebuildItems is null until Initialize has run OnInitialize.
            RebuildItems = new DelegateCommand(o => ReloadAll());
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();

            if (ColumnFilterManager != null)
            {
                ColumnFilterManager.FilterChanged -= OnColumnFilterChanged;
            }
        }

        protected virtual void ReloadAll()
        {
            CreateAsyncList();
        }

        protected void SetPageSize(int newPageSize)
        {
            pageSize = newPageSize;
        }

        /// <summary>
        /// Combines the four filters in the order listed, passing each non-null one in turn to
        /// combinedFilter.And, starting from DbFilter.Empty; if all four are null, DbFilter.Empty
        /// is returned as is.
        /// </summary>
        protected virtual DbFilter CreateListFilter()
        {
            var filters = new List<DbFilter>
            {
                NavigationFilter,
                SearchFilter,
                ConditionFilter,
                ColumnFilter
            };

            var enumerableFilters = filters.IgnoreNulls();

            var combinedFilter = DbFilter.Empty;
            enumerableFilters.ForEach(filter =>
            {
                combinedFilter.And(filter);
            });

            return combinedFilter;
        }

        protected virtual string GetColumnSaverKey()
        {
            // For a TItem named Foo.Bar the key is "ParametricItemListViewModelBase[Foo.Bar]", so
            // lists of the same item type share a key unless a subclass overrides this.
            return "ParametricItemListViewModelBase[" + typeof(TItem).FullName + "]";
        }

        protected virtual IItemsProvider<TItem> CreateDbItemsProvider(IDbItemBuilder<TItem> builder)
        {
            // The filter and attributes are captured now; a later filter or column change needs a
            // new provider, which ReloadAll builds.
            var filter = CreateListFilter();
            var attributes = GetAttributeDefinitions();
            return new DbItemsBuilderItemsProvider<TItem>(builder)
            {
                Attributes = attributes,
                Filter = filter,
            };
        }

        protected virtual List<DbAttributeDefinition> GetAttributeDefinitions()
        {
            // Going through ColumnBuilder and ColumnDefinitions builds the columns first if they
            // do not exist yet.
            var definitions = ColumnBuilder.GetAttributesForColumnDefinitions(ColumnDefinitions.ColumnCollection);
            return definitions.ToList();
        }

        protected virtual void OnSortDescriptionChanged(SortDescriptionCollection description)
        {
        }

        protected void SetItemsTo(IEnumerable<TVmItem> items)
        {
            Items.Clear();
            Items.AddRange(items);
            Notify(() => Items);
        }

        protected virtual void OnCreatedColumnBuilder()
        {
        }

        protected virtual void OnItemVmAdded(TVmItem item)
        {
        }
        
        protected virtual IEnumerable<TVmItem> CreateViewModels(IEnumerable<TItem> items)
        {
            return ViewModelFactory.CreateViewModels(items);
        }

        protected void ClearList()
        {
            // StopAsyncListIfRunning empties Items and detaches the page handler without creating
            // a new list, so no rows come back until ReloadAll.
            StopAsyncListIfRunning();
            ClearRelatedSelectionHighlight();
            Notify(() => Items);
        }

        protected void GetAndLoadModelItems(DbFilter navigationFilter)
        {
            NavigationFilter = navigationFilter;
            ReloadAll();
        }

        protected void ClearContextFilter()
        {
            NavigationFilter = null;
        }

        protected virtual void ClearSearchFilter()
        {
            SearchFilter = null;
        }

        protected virtual void RelatedSelectionChanged<T>(IList<T> newSelection, Func<TItem, bool> compare)
        {
            // Only the emptiness of newSelection is checked; in every case each item's
            // IsHighlighted ends up as compare applied to its Item.
            if (newSelection.Count == 0)
            {
                ClearRelatedSelectionHighlight();
            }

            Items.ForEach(i => i.IsHighlighted = compare(i.Item));
        }

        protected virtual void ClearRelatedSelectionHighlight()
        {
            var newItems = Items;
            if (newItems == null)
            {
                return;
            }

            newItems.ForEach(i => i.IsHighlighted = false);
        }

        protected virtual void CollectionPageLoaded(IEnumerable<TItem> newItems)
        {
            // The page is materialised once so the view model factory and the OnItemVmAdded hook
            // work on the same items.
            var list = newItems.AsList();
            var vmItems = CreateViewModels(list).AsList();
            vmItems.ForEach(OnItemVmAdded);
            // Items added by AddRangeUnique, not AddRange, after each new view model has gone
            // through OnItemVmAdded.
            Items.AddRangeUnique(vmItems);

            Notify(() => Items);
            NotifyIfDataLoadComplete();
        }

        protected void NotifyIfDataLoadComplete()
        {
            Notify(() => ClientSideSorting); // This is needed because the AsyncCollection may not be finished until after we're finished loading a page
            if (asyncList.Complete)
            {
                // DataLoaded fires only when the async list reports completion, with the Item of
                // every non-null view model loaded so far.
                DataLoaded.Fire(Items.IgnoreNulls().Select(vm => vm.Item));
            }
        }

        protected void CreateAsyncList()
        {
            // Stops the previous list and empties Items before the replacement is created, so rows
            // of the old query are dropped.
            StopAsyncListIfRunning();
                 
            // The new collection takes the provider built now, the current sortDescription and
            // pageSize.
            asyncList = new AsyncListWrapper<TItem>(new AsyncVirtualizingCollection<TItem>(CreateItemsProvider(), sortDescription, pageSize));
            asyncList.PageLoaded += CollectionPageLoaded;
            // A new controller is created for each list, so bindings learn of it only through the
            // Notify below.
            ListController = new AsyncListControllerViewModel<TItem>(new AsyncListControllerView(), asyncList);

            Notify(() => Filters);
            Notify(() => ListController);

            Footer?.Update();
        }

        protected void StopAsyncListIfRunning()
        {
            Items.Clear();

            if (asyncList != null)
            {
                // ListController is non-null here because CreateAsyncList sets it together with
                // asyncList.
                ListController.Stop();
                ListController.Clear();
                // Detaching the handler stops late pages from the old list from reaching Items.
                asyncList.PageLoaded -= CollectionPageLoaded;
            }
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this method are removed from builds without
        /// the DEBUG symbol.
        /// </summary>
        [Conditional("DEBUG")]
        protected void ThrowIfListExporterIsNull()
        {
            if (ListExporter == null)
            {
                throw new InvalidOperationException("ListExporter is null");
            }
        }

        private void ClearColumnFilterCommandExecute(object args)
        {
            ColumnFilterManager.ClearColumnFilter();
            // Lets bound controls query ClearColumnFilterCanExecute again, which is false once no
            // filter is active.
            ClearColumnFilterCommand.RaiseCanExecuteChanged();
        }

        private bool ClearColumnFilterCanExecute(object args)
        {
            return ColumnFilterManager != null && ColumnFilterManager.AreAnyFiltersActive();
        }

        private void OnColumnFilterChanged()
        {
            // Each change rebuilds ColumnFilter from the manager and reloads, so a new provider
            // gets the combined filter.
            ColumnFilter = ColumnFilterManager.ToDbFilter();
            ClearColumnFilterCommand.RaiseCanExecuteChanged();
            ReloadAll();
        }

        private void OnKeyCommand(KeyCommand command)
        {
            KeyCommand.Fire(command);
        }

        private void ViewSortChanged(SortDescriptionCollection obj)
        {
            // The field is set directly, so the SortDescription setter's hook does not run twice;
            // with server-side sorting the list reloads so the next collection gets the new sort.
            sortDescription = obj;
            if (!ClientSideSorting)
            {
                ReloadAll();
            }

            OnSortDescriptionChanged(sortDescription);
        }

        private void ConfigureColumnBuilder()
        {
            // A ColumnBuilderAction, when set, replaces the default columns from
            // SetInitialDefaultColumns.
            if (ColumnBuilderAction != null)
            {
                ColumnBuilderAction(columnBuilder);
            }
            else
            {
                SetInitialDefaultColumns(columnBuilder);
            }

            var key = GetColumnSaverKey();
            // ColumnDefinitions is assigned before the filter manager and the hook, so
            // OnCreatedColumnBuilder can read it without running this method again.
            ColumnDefinitions = columnBuilder.CreateColumnManager(key);
            ColumnFilterManager = columnBuilder.GetColumnFilterManager();
            OnCreatedColumnBuilder();
        }

        private bool CanExportToExcel(string title)
        {
            // Reading ColumnDefinitions builds the columns on the first call; export is allowed
            // only when at least one column exists.
            if (ColumnDefinitions == null || ColumnDefinitions.ColumnCollection == null)
            {
                return false;
            }

            return ColumnDefinitions.ColumnCollection.Any();
        }

        /// <summary>
        /// Subclasses put the default columns into the builder here, used when no
        /// ColumnBuilderAction is set.
        /// </summary>
        protected abstract void SetInitialDefaultColumns(IColumnBuilder<TItem> columnBuilder);
    }
}
