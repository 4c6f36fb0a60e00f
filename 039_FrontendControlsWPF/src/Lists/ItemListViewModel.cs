/*
 * Presents a selectable list of database items configured by an ItemListParameters instance. The
 * constructor copies the column action, sort property, context filter and default selection from
 * those parameters into the base list's state, and hooks the view's selection and double-click
 * events. Selection changes become lists of the underlying items and are republished through weak
 * events. Changes to search text or context filter replace the matching filter and reload the
 * whole list, and items can also be added or removed in memory through their view models.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.ParametricItemList;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Internal;

namespace Frontend.Controls.WPF.Lists
{
  public class ItemListViewModel<TItem> : ParametricItemListViewModelBase<TItem, ParametricItemListItemViewModel<TItem>> where TItem : DbParametricItem, new()
  {

    private readonly ItemListParameters<TItem> options;
    private readonly IDbItemBuilderFactory itemMapperBuilderFactory;
    public WeakEvent<IList<TItem>> AddToList = new WeakEvent<IList<TItem>>();
    public WeakEvent<IList<TItem>> SelectionChanged = new WeakEvent<IList<TItem>>();
    private IList<TItem> selection = new List<TItem>();
    /// <summary>
    /// Kept in a field so the same delegate instance can be unsubscribed after the first load.
    /// </summary>
    private Action<IEnumerable<TItem>> initialDataLoadedHandler;

    public ItemListViewModel(ItemListParameters<TItem> options, bool multiSelection, ParametricItemListConfiguration configuration, IColumnBuilder<TItem> columnBuilder,
      IListExporter listExporter, IDbItemBuilderFactory itemMapperBuilderFactory)
      : base(configuration, columnBuilder, new ParametricItemViewModelFactory<TItem, ParametricItemListItemViewModel<TItem>>(), listExporter)
    {
      this.options = options;
      this.itemMapperBuilderFactory = itemMapperBuilderFactory;
      ColumnBuilderAction = this.options.ColumnBuilderAction;
      MultiSelection = multiSelection;
      View.SelectionChanged += OnSelectionChanged;
      View.DoubleClick += OnDoubleClick;

      if (options.SortProperty != null)
      {
        var sort = new SortDescriptionCollection();
        // Sorts ascending by the attribute's string id; when SortProperty is null, SortDescription
        // is left untouched.
        sort.Add(new SortDescription(options.SortProperty.StringId, ListSortDirection.Ascending));
        SortDescription = sort;
      }

      if (options.ContextFilter != null)
      {
        NavigationFilter = options.ContextFilter;
      }

      if (options.DefaultSelection != null && options.DefaultSelection.Any())
      {
        // One-shot handler: after the first data load, the items of the default selection are
        // removed from the displayed list.
        initialDataLoadedHandler = items => OnInitialDataLoaded();
        DataLoaded += initialDataLoadedHandler;
      }
    }

    public void UpdateContextFilter(DbFilter newContextFilter)
    {
      // Also written back to the options, so the parameters object holds the current filter.
      options.ContextFilter = newContextFilter;
      NavigationFilter = newContextFilter;
      ReloadAll();
    }

    public void OnSearchChanged(string searchText)
    {
      // With no search function configured, the text is ignored and nothing is reloaded.
      if (options.SearchFilterFunction != null)
      {
        SearchFilter = options.SearchFilterFunction(searchText);
        ReloadAll();
      }
    }

    public void AddItems(IList<TItem> items)
    {
      Items.AddRangeUnique(ViewModelFactory.CreateViewModels(items));
      Notify(() => Items);
    }

    public void RemoveItems(IList<TItem> items)
    {
      // Fresh view models are created for the items, so removal matches items only through the
      // view model type's equality, not by reference.
      var itemsToRemove = ViewModelFactory.CreateViewModels(items);
      Items.RemoveWhere(item => itemsToRemove.Contains(item));
      Notify(() => Items);
    }

    protected override IItemsProvider<TItem> CreateItemsProvider()
    {
      var mapperBuilder = itemMapperBuilderFactory.Get<TItem>();

      return CreateDbItemsProvider(mapperBuilder);
    }

    protected override List<DbAttributeDefinition> GetAttributeDefinitions()
    {
      // Union drops duplicates, so an attribute that is both shown in a column and listed in the
      // options is requested once.
      return ColumnBuilder.GetAttributesForColumnDefinitions(ColumnDefinitions.ColumnCollection).Union(options.DbAttributeDefinitions).ToList();
    }

    protected override string GetColumnSaverKey()
    {
      // Falls back to the base key when the configured key is null or empty.
      return string.IsNullOrEmpty(options.ColumnSaverKey) ? base.GetColumnSaverKey() : options.ColumnSaverKey;
    }

    protected override void SetInitialDefaultColumns(IColumnBuilder<TItem> columnBuilder)
    {
      options.ColumnBuilderAction(columnBuilder);
    }

    private void OnDoubleClick()
    {
      // A double-click with nothing selected fires no event.
      if (selection.Any())
      {
        AddToList.Fire(selection);
      }
    }

    private void OnInitialDataLoaded()
    {
      // Unsubscribes first, so the removal runs only after the first load.
      DataLoaded -= initialDataLoadedHandler;
      RemoveItems(
      options.DefaultSelection.ToList());
    }

    private void OnSelectionChanged(System.Collections.IList objects)
    {
      // Entries of other types are dropped. The field gets a new list each time, so a list already
      // passed to subscribers is not changed by later selections.
      selection =
        objects.OfType<ParametricItemListItemViewModelBase<TItem>>().Select(x => x.Item).ToList();
      SelectionChanged.Fire(selection);
    }
  }
}
