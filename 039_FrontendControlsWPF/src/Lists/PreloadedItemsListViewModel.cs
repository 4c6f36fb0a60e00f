/*
 * Shows entities from a caller-supplied loader delegate in a parametric item grid. Each reload
 * passes the current sort and a filter to the delegate, hands the result and the attribute
 * definitions to a reload callback, builds row view models and replaces the grid's items. The
 * constructor sets a single ascending sort from the options and wires the view's selection and
 * double-click to weak events that carry the selected entities. Sorting is client-side: sort
 * changes trigger no reload, and CreateItemsProvider throws, so items arrive only through the
 * update, add and remove methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Controls;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Notification;

namespace Frontend.Controls.WPF.Lists
{
    /// <summary>
    /// A list view capable of displaying type T, where T can be any class
    /// For this to work the class needs annotations similar to db-tables and db-attributes.
    /// </summary>
    public sealed class PreloadedItemsListViewModel<TEntity> : ParametricItemListViewModelBase<TEntity, ParametricItemListItemViewModel<TEntity>> where TEntity : DbParametricItem, new()
    {
        /// <summary>
        /// Applied to the column builder when the base class asks for default columns; null is
        /// allowed and then no columns are added.
        /// </summary>
        private readonly Action<IColumnBuilder<TEntity>> columnBuilderAction;
        /// <summary>
        /// Called with every freshly loaded list and the current attribute definitions before view
        /// models are built; it is invoked without a null check, so the options must supply it.
        /// </summary>
        private readonly Action<IList<TEntity>, ICollection<AttributeDefinition>> reloadProvider;
        /// <summary>
        /// Loader that receives the current sort and a filter and returns the entities to display.
        /// </summary>
        private readonly Func<SortDescriptionCollection, DbFilter, IList<TEntity>> source;
        /// <summary>
        /// Optional key for saving the column layout; null or empty falls back to a key derived
        /// from the entity type.
        /// </summary>
        private readonly string columnPersisterKey;

        /// <summary>
        /// Convenience overload that supplies a new default view-model factory.
        /// </summary>
        public PreloadedItemsListViewModel(Func<SortDescriptionCollection, DbFilter, IList<TEntity>> source, ListParameters<TEntity> options, bool multiSelection, Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<TEntity>> columnBuilderFactory, IItemPropertyMapperFactory propertyMapperFactory, IListExporter listExporter, string columnPersisterKey = null) : this(source, options, multiSelection, columnBuilderFactory, propertyMapperFactory, new ParametricItemViewModelFactory<TEntity, ParametricItemListItemViewModel<TEntity>>(), listExporter, columnPersisterKey) { }

        public PreloadedItemsListViewModel(Func<SortDescriptionCollection, DbFilter, IList<TEntity>> source, ListParameters<TEntity> options, bool multiSelection, Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<TEntity>> columnBuilderFactory, IItemPropertyMapperFactory propertyMapperFactory, IParametricItemViewModelFactory<TEntity, ParametricItemListItemViewModel<TEntity>> viewModelFactory, IListExporter listExporter, string columnPersisterKey = null) : base(new ParametricItemListConfiguration(), columnBuilderFactory.Create(), viewModelFactory, listExporter)
        {
            this.source = source;
            this.columnPersisterKey = columnPersisterKey;
            this.columnBuilderAction = options.ColumnBuilderAction;
            this.View.SelectionChanged += OnSelectionChanged;
            this.View.DoubleClick += OnDoubleClick;
            this.MultiSelection = multiSelection;
            this.reloadProvider = options.ReloadFactory;

            IItemPropertyMapper<TEntity> navigator = propertyMapperFactory.Get<TEntity>();
            // An explicit SortProperty wins; otherwise the property mapper resolves SortExpression
            // to a property and its StringId is used.
            var sortPropertyId = options.SortProperty != null ? options.SortProperty.StringId : navigator.GetProperty(options.SortExpression).StringId;
            // The initial sort is always one column, ascending.
            var sortDescription = new SortDescription(sortPropertyId, ListSortDirection.Ascending);
            var sortDescriptionCollection = new SortDescriptionCollection { sortDescription };
            this.SortDescription = sortDescriptionCollection;
            Notify(() => this.SortDescription);

            // The command ignores its parameter and reloads from the source without focusing the
            // first item.
            this.RebuildItems = new DelegateCommand((o => UpdateFromSource()));
        }

        /// <summary>
        /// Starts empty so OnDoubleClick can test it before any selection has happened.
        /// </summary>
        public IList<TEntity> Selection { get; private set; } = new List<TEntity>();

        public WeakEvent<IList<TEntity>> SelectionChanged { get; set; } = new WeakEvent<IList<TEntity>>();
        
        public WeakEvent<IList<TEntity>> OnDoubleClickEvent { get; set; } = new WeakEvent<IList<TEntity>>();

        /// <summary>
        /// Matches the empty OnSortDescriptionChanged: sort changes are applied on the client, not
        /// by reloading.
        /// </summary>
        public override bool ClientSideSorting => true;

        /// <summary>
        /// Reloads all items in the grid.
        /// </summary>
        public void UpdateFromSource(bool focusFirstItem = false)
        {
            // Uses the base class's full list filter, unlike ReloadAll, which uses only the column
            // filters.
            var list = this.source(this.SortDescription, this.CreateListFilter());
            this.reloadProvider(list, GetAttributeDefinitions().OfType<AttributeDefinition>().ToList());
            this.SetItemsTo(this.ViewModelFactory.CreateViewModels(list));
            // Focus is requested only when the load returned at least one entity.
            if (focusFirstItem && list.Any())
            {
                this.View.FocusFirstItem();
            }
        }

        public void AsyncUpdateFromSource(bool focusFirstItem = false)
        {
            // Shared by both delegates: the work delegate assigns it and the completion delegate
            // reads it.
            IList<TEntity> items = null;
            // The attribute definitions are read before the helper is created, so the work
            // delegate uses this snapshot.
            var attributes = this.GetAttributeDefinitions().OfType<AttributeDefinition>().ToList();
            new Frontend.WPF.Multithreading.AsyncHelper<object>(
                dummy =>
                {
                    items = this.source(this.SortDescription, this.CreateListFilter());
                    this.reloadProvider(items, attributes);
                },
                () =>
                {
                    this.SetItemsTo(this.ViewModelFactory.CreateViewModels(items));
                    if (focusFirstItem && items.Any())
                    {
                        this.View.FocusFirstItem();
                    }
                },
                GaltenixClient.Current.Dispatcher).Run("dummy");
        }

        /// <summary>
        /// Only raises a change notification for CurrentSortColumn; SortDescription is left as it
        /// is.
        /// </summary>
        public void ClearSort()
        {
            this.Notify(() => this.CurrentSortColumn);
        }

        public void UpdateItems(bool focusFirstItem = false)
        {
            // Unlike UpdateFromSource, this filters with the column filters only.
            this.ReloadAll();
            if (focusFirstItem && this.Items.Any())
            {
                this.View.FocusFirstItem();
            }
        }

        public void AddItems(IList<TEntity> items)
        {
            // New row view models are created from the entities, and a change notification for
            // Items is raised afterwards.
            this.Items.AddRangeUnique(this.ViewModelFactory.CreateViewModels(items));
            this.Notify(() => this.Items);
        }

        public void RemoveItems(IList<TEntity> items)
        {
            // The rows are matched by Contains against freshly created view models, so removal
            // depends on how those view models compare for equality with the existing rows.
            var itemsToRemove = this.ViewModelFactory.CreateViewModels(items);
            this.Items.RemoveWhere(item => itemsToRemove.Contains(item));
            this.Notify(() => this.Items);
        }

        /// <summary>
        /// This list never uses an items provider, because its items come from the source delegate.
        /// </summary>
        protected override IItemsProvider<TEntity> CreateItemsProvider() { throw new InvalidOperationException(); }

        protected override void SetInitialDefaultColumns(IColumnBuilder<TEntity> columnBuilder)
        {
            this.columnBuilderAction?.Invoke(columnBuilder);
        }

        protected override void OnSortDescriptionChanged(SortDescriptionCollection description)
        {
        }

        protected override void ReloadAll()
        {
            // Filters with the column filters only.
            var list = this.source(this.SortDescription, ColumnFilterManager.ToDbFilter());
            this.reloadProvider(list, GetAttributeDefinitions().OfType<AttributeDefinition>().ToList());
            this.SetItemsTo(this.ViewModelFactory.CreateViewModels(list));
        }

        protected override string GetColumnSaverKey()
        {
            if (!string.IsNullOrEmpty(this.columnPersisterKey))
            {
                return this.columnPersisterKey;
            }
            // For example, an entity type named A.B gives the key
            // "PreloadedItemsListViewModel[A.B]".
            return "PreloadedItemsListViewModel[" + typeof(TEntity).FullName + "]";
        }

        #region Callbacks

        private void OnSelectionChanged(IList objects)
        {
            // Only selected objects of the item view-model base type are kept and unwrapped to
            // their entities; anything else is dropped.
            this.Selection = objects.OfType<ParametricItemListItemViewModelBase<TEntity>>().Select(x => x.Item).ToList();
            this.SelectionChanged.Fire(this.Selection);
        }

        private void OnDoubleClick()
        {
            // A double-click with nothing selected raises no event.
            if (this.Selection.Any())
            {
                this.OnDoubleClickEvent.Fire(this.Selection);
            }
        }

        #endregion Callbacks
    }
}
