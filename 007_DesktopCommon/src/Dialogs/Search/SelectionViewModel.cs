/*
 * Keeps a list of chosen entities, held in selection and shown in a PreloadedItemsListViewModel,
 * and edits it from three sources. Add appends theirSelection, set from outside through
 * SetSelection. Remove drops mySelection, the rows highlighted in this list, and a double-click
 * drops the clicked rows. Each change fires SelectionChanged with the live list and
 * SelectionChangedDetailed with the added and removed items, then refreshes the list and the
 * enabled flags. Load must run before any button or Refresh, since List is null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Dialogs.Search
{
    public class SelectionViewModel<TEntity>
        : ViewModelBase<SelectionView>
        where TEntity : DbParametricItem, new()
    {
        private readonly IInjectionFactory<IColumnBuilder<TEntity>> columnBuilderFactory;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        private readonly IInjectionFactory<IListExporter> listExporterFactory;

        /// <summary>
        /// SelectionChanged passes the selection list itself, not a copy, so receivers see later
        /// edits to it.
        /// </summary>
        public WeakEvent<IList<TEntity>> SelectionChanged = new WeakEvent<IList<TEntity>>();
        public WeakEvent<IList<TEntity>, IList<TEntity>> SelectionChangedDetailed = new WeakEvent<IList<TEntity>, IList<TEntity>>();
        /// <summary>
        /// selection is what the list displays, mySelection holds the rows highlighted in it, and
        /// theirSelection holds items chosen elsewhere and offered for adding.
        /// </summary>
        private IList<TEntity> selection = new List<TEntity>();
        private IList<TEntity> mySelection = new List<TEntity>();
        private IList<TEntity> theirSelection = new List<TEntity>();

        public SelectionViewModel(SelectionView view,
            IInjectionFactory<IColumnBuilder<TEntity>> columnBuilderFactory,
            IItemPropertyMapperFactory propertyMapperFactory,
            IInjectionFactory<IListExporter> listExporterFactory)
            : base(view)
        {
            this.columnBuilderFactory = columnBuilderFactory;
            this.propertyMapperFactory = propertyMapperFactory;
            this.listExporterFactory = listExporterFactory;

            View.Add += () => AddToSelection(theirSelection);
            View.Remove += () =>
            {
                // The copy is taken before removing, so the detailed event can work out what was
                // removed.
                var oldSelection = selection.ToList();
                mySelection.ForEach(x => selection.Remove(x));
                SelectionChanged.Fire(selection);
                FireSelectionChangedDetailedEvent(oldSelection, selection);
                Refresh(false);
            };

            View.RemoveAll += () =>
            {
                var oldSelection = selection.ToList();
                selection.Clear();
                SelectionChanged.Fire(selection);
                FireSelectionChangedDetailedEvent(oldSelection, selection);
                Refresh(false);
            };
        }


        public PreloadedItemsListViewModel<TEntity> List { get; private set; }

        public IEnumerable<TEntity> AllSelectedEntities => selection;

        public bool AddEnabled => theirSelection.Any();
        public bool RemoveEnabled => mySelection.Any();
        public bool RemoveAllEnabled => selection.Any();

        public void Load(ListParameters<TEntity> options, IList<TEntity> defaultSelection, bool multiSelection)
        {
            // Copied, so edits here do not change the caller's list.
            selection = defaultSelection.ToList();

            // The source lambda reads the selection field each time it is called, so
            // UpdateFromSource picks up its current contents.
            List = new PreloadedItemsListViewModel<TEntity>((sdc, filter) => selection, options, multiSelection,
                columnBuilderFactory, propertyMapperFactory,
                listExporterFactory.Create(), $"SelectionPreloadedItemsListViewModel<{typeof(TEntity).Name}>");

            List.SelectionChanged += OnSelectionChanged;
            List.OnDoubleClickEvent += OnAddToList;
            List.UpdateFromSource();

            Notify(() => List);
        }

        /// <summary>
        /// Public so callers can add entities directly. The list is extended in place, both events
        /// fire, and the list reloads from its source.
        /// </summary>
        public void AddToSelection(IList<TEntity> entities)
        {
            var oldSelection = selection.ToList();
            selection.AddRangeUnique(entities);

            SelectionChanged.Fire(selection);
            FireSelectionChangedDetailedEvent(oldSelection, selection);
            Refresh(true);
        }

        /// <summary>
        /// Only stores the reference and refreshes, so AddEnabled reflects what is offered while
        /// the selection itself stays unchanged.
        /// </summary>
        public void SetSelection(IList<TEntity> otherSelection)
        {
            theirSelection = otherSelection;
            Refresh(false);
        }

        private void FireSelectionChangedDetailedEvent(IList<TEntity> oldSelection, IList<TEntity> newSelection)
        {
            // Added items are new minus old and removed items are old minus new, matched by
            // Contains: old [A,B] and new [B,C] give added [C] and removed [A].
            SelectionChangedDetailed.Fire(newSelection.Where(e => !oldSelection.Contains(e)).ToList(), oldSelection.Where(e => !newSelection.Contains(e)).ToList());
        }

        private void OnSelectionChanged(IList<TEntity> entities)
        {
            // Stores the list control's highlighted rows, which Remove later takes out of the
            // selection.
            mySelection = entities;
            Notify(() => AddEnabled);
            Notify(() => RemoveEnabled);
        }

        /// <summary>
        /// Double-clicked rows are removed from the selection, as Remove does for highlighted rows.
        /// </summary>
        private void OnAddToList(IList<TEntity> articles)
        {
            var oldSelection = selection.ToList();
            articles.ForEach(x => selection.Remove(x));

            SelectionChanged.Fire(selection);
            FireSelectionChangedDetailedEvent(oldSelection, selection.ToList());
            Refresh(false);
        }

        /// <summary>
        /// True reloads items from the source lambda, which happens after adding. False calls
        /// UpdateItems, which happens after removals and SetSelection. Both re-notify all three
        /// enabled flags.
        /// </summary>
        private void Refresh(bool refreshFromSource)
        {
            if (refreshFromSource)
                List.UpdateFromSource();
            else
                List.UpdateItems();

            Notify(() => AddEnabled);
            Notify(() => RemoveEnabled);
            Notify(() => RemoveAllEnabled);
        }
    }
}
