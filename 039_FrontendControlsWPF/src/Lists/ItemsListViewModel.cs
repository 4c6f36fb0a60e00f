using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Commands;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Frontend.Controls.WPF.Lists
{
   /// <summary>
   /// Shows entities from a source function as a list sorted ascending on one attribute. It reloads
   /// them through the options' ReloadFactory before display and passes selection and double-click
   /// on as weak events. The constructor fixes the sort, builds a ListItemsProvider sharing the
   /// same SortDescriptionCollection and loads columns under a key. It then fills the list.
   /// UpdateFromSource does fetch plus reload. UpdateItems, used when the sort changes, only
   /// refetches.
   /// </summary>
   public class ItemsListViewModel<TEntity> : ParametricItemListViewModelBase<TEntity, ParametricItemListItemViewModelBase<TEntity>> where TEntity : DbParametricItem, new()
   {
      public WeakEvent<IList<TEntity>> SelectionChanged = new WeakEvent<IList<TEntity>>();
      public WeakEvent<IList<TEntity>> AddToList = new WeakEvent<IList<TEntity>>();
      private readonly Action<ItemPropertyMapperGridListColumnBuilder<TEntity>> columnBuilderAction;
      private readonly Action<IList<TEntity>, ICollection<AttributeDefinition>> reloadProvider;
      /// <summary>
      /// Holds the unwrapped entities of the last selection, empty until the view reports one.
      /// </summary>
      private IList<TEntity> selection = new List<TEntity>();

      public ItemsListViewModel(
          Func<SortDescriptionCollection, IList<TEntity>> source,
          EntityParameters<TEntity> options,
          bool multiSelection,
          ParametricItemListConfiguration configuration,
          IDbItemMapperBuilderFactory itemMapperBuilderFactory,
          string key = null)
          : base(configuration, itemMapperBuilderFactory)
      {
         View.SelectionChanged += OnSelectionChanged;
         View.DoubleClick += OnDoubleClick;
         MultiSelection = multiSelection;
         reloadProvider = options.ReloadFactory;
         var mapper = ItemPropertyMapperFactory.Create<TEntity>();

         // The sort key is SortProperty.StringId if set, otherwise the mapped property of
         // SortExpression; the direction is always ascending.
         SortDescription = new SortDescriptionCollection { new SortDescription((options.SortProperty != null ? options.SortProperty.StringId : mapper.GetProperty(options.SortExpression).StringId), ListSortDirection.Ascending) };
         Notify(() => SortDescription);
         columnBuilderAction = options.ColumnBuilderAction;
         // The provider receives the same collection instance as SortDescription.
         ItemsProvider = new ListItemsProvider<TEntity>(source, SortDescription);
         Initialize();
         // With no key, columns are stored under "ItemsListViewModel[" plus the entity type's full
         // name plus "]", so lists of the same type share a layout.
         ColumnDefinitions = string.IsNullOrEmpty(key) ? ColumnBuilder.GetColumnDefinitions("ItemsListViewModel[" + typeof(TEntity).FullName + "]") : ColumnBuilder.GetColumnDefinitions(key);

         UpdateFromSource();

         RebuildItems = new DelegateCommand(o =>
         {
            UpdateFromSource();
         });
      }

      public void UpdateFromSource(bool focusFirstItem = false)
      {
         IList<TEntity> items = new List<TEntity>();
         // FetchRange with start and count both 0 returns the whole source list.
         items = ItemsProvider.FetchRange(0, 0, SortDescription);
         // Only attribute definitions of type AttributeDefinition are passed to the reload action,
         // together with all fetched items.
         reloadProvider(items, GetAttributeDefinitions().OfType<AttributeDefinition>().ToList());
         SetItemsTo(items.Select(x => new ParametricItemListItemViewModelBase<TEntity> { Item = x }));
         // Focus moves only when requested and at least one item came back.
         if (focusFirstItem && items.Any())
         {
            View.FocusFirstItem();
         }
      }

      public void UpdateItems(bool focusFirstItem = false)
      {
         // Same as UpdateFromSource but without the reload step.
         var items = ItemsProvider.FetchRange(0, 0, SortDescription);
         SetItemsTo(items.Select(x => new ParametricItemListItemViewModelBase<TEntity> {Item = x}));
         if (focusFirstItem && items.Any())
         {
            View.FocusFirstItem();
         }
      }
      public void AddItems(IList<TEntity> items)
      {
         // Appends one wrapper per entity, then raises a single change notification for Items.
         items.ForEach(item => Items.Add(new ParametricItemListItemViewModelBase<TEntity> { Item = item }));
         Notify(() => Items);
      }
      public void RemoveItems(IList<TEntity> items)
      {
         items.ForEach(item => Items.Remove(new ParametricItemListItemViewModelBase<TEntity> { Item = item }));
         Notify(() => Items);
      }
      protected override void SetInitialDefaultColumns(ItemPropertyMapperGridListColumnBuilder<TEntity> columnBuilder)
      {
         if (columnBuilderAction != null)
         {
            columnBuilderAction(columnBuilder);
         }
      }

      protected override void OnSortDescriptionChanged(SortDescriptionCollection description)
      {
         // Refetching is skipped while ItemsProvider is not yet set.
         if (ItemsProvider != null) UpdateItems();
      }

      private void OnSelectionChanged(IList objects)
      {
         // Non-matching objects in the view's selection are dropped, and each wrapper is unwrapped
         // to its entity.
         selection = objects.OfType<ParametricItemListItemViewModelBase<TEntity>>().Select(x => x.Item).ToList();
         SelectionChanged.Fire(selection);
      }

      private void OnDoubleClick()
      {
         // Double-click forwards the last selection only when it is not empty.
         if (selection.Any())
         {
            AddToList.Fire(selection);
         }
      }
   }
}
