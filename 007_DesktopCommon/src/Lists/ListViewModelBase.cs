using Desktop.Common.PaneTitles;
using Domain;
using Domain.Services.Filter;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Frontend.Controls.WPF.Lists;
using Desktop.Common.MainViews;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Desktop.Common.Panes;
using Desktop.Common.Perspective;
using Desktop.Common.Lists.Selection;

namespace Desktop.Common.Lists
{
    /// <summary>
    /// Fixes the item view model to ParametricItemListItemViewModel, so derived lists name only the
    /// item type.
    /// </summary>
    public abstract class ListViewModelBase<TItem>
        : ListViewModelBase<TItem, ParametricItemListItemViewModel<TItem>>
        where TItem : DbParametricItem, new()
    {
        /// <summary>
        /// Passes every dependency to the two-parameter base unchanged, in the same order; it adds
        /// no behaviour of its own.
        /// </summary>
        protected ListViewModelBase(
            Mediator scope,
            ParametricItemListConfiguration configuration,
            IProject project,
            IPerspectiveModule module,
            IColumnBuilder<TItem> columnBuilder,
            ITitleGenerationRules titleGenerationRules,
            IParametricItemViewModelFactory<TItem, ParametricItemListItemViewModel<TItem>> viewModelFactory, 
            IListExporter listExporter)
            : base(scope,
                  configuration,
                  project,
                  module,
                  columnBuilder,
                  titleGenerationRules,
                  viewModelFactory,
                  listExporter)
        {
        }
    }
}

namespace Desktop.Common.Lists
{
    /// <summary>
    /// The desktop's list pane: a parametric item list shown in a perspective and joined to its
    /// scope. The rows the user selects become the scope's selection of TItem (and the focus);
    /// items added, edited or deleted through the scope are added to, refreshed in or removed
    /// from the list. The items come from the builder the derived list gives.
    /// </summary>
    public abstract class ListViewModelBase<TItem, TVmItem> : ParametricItemListViewModelBase<TItem, TVmItem>, IPaneViewModel
        where TItem : DbParametricItem, new()
        where TVmItem : ParametricItemListItemViewModelBase<TItem>
    {
        private ITitleBuilder titleController;

        protected ListViewModelBase(
            Mediator scope,
            ParametricItemListConfiguration configuration,
            IProject project,
            IPerspectiveModule module,
            IColumnBuilder<TItem> columnBuilder,
            ITitleGenerationRules titleGenerationRules,
            IParametricItemViewModelFactory<TItem, TVmItem> viewModelFactory,
            IListExporter listExporter)
            : base(configuration, columnBuilder, viewModelFactory, listExporter)
        {
            Scope = scope;
            Project = project;
            Module = module;
            CurrentPerspective = module?.ModuleType ?? default(ModuleType);
            TitleGenerationRules = titleGenerationRules;
            CanClosePane = true;
            Selection = new ListSelectionHandler<TItem, TVmItem>(Items, View, scope, GetType());
            SelectionEventHandler = new SelectionEventHandler(scope, GetType(), new[] { typeof(TItem) });
            View.SelectionChanged += SelectionChanged;
            View.DoubleClick += OnDoubleClick;
            KeyCommand += HandleKeyCommand;
        }

        /// <summary>
        /// Decides whether an item added through the scope belongs in the list (and adds it);
        /// without one every added item is added.
        /// </summary>
        public Decorators.IListItemAddedDecorator<TItem, TVmItem> ItemAddedDecorator { get; set; }

        /// <summary>The pane's name, and the first part of its title.</summary>
        public abstract string PaneName { get; }

        public Mediator Scope { get; }

        protected IProject Project { get; }

        protected IPerspectiveModule Module { get; }

        /// <summary>The perspective the list is shown in.</summary>
        protected ModuleType CurrentPerspective { get; set; }

        /// <summary>The rows' items the user selected, kept in step with the scope's selection of TItem.</summary>
        protected ListSelectionHandler<TItem, TVmItem> Selection { get; }

        /// <summary>Runs the derived list's handlers for selections made in the other panes of the scope.</summary>
        protected SelectionEventHandler SelectionEventHandler { get; }

        protected ITitleGenerationRules TitleGenerationRules { get; }

        /// <summary>The kind of selection the list was last filled from (set by the derived lists).</summary>
        protected Type LastRefreshedBy { get; set; }

        #region IPaneViewModel

        public bool CanClosePane { get; set; }

        public virtual bool IsPaneVisible { get; set; }

        public virtual PaneDockPosition DefaultPaneDockPosition => PaneDockPosition.Right;

        public string SerializationTag => GuidToPaneConfigurationMap.GetSerializationTagForType(GetType());

        public Title Title => TitleController.Title;

        IView IPaneViewModel.View => View;

        public bool CanFocus()
        {
            return true;
        }

        /// <summary>A focused list makes its item type the scope's focused entity.</summary>
        public void OnFocused()
        {
            Scope.Focus.Set(GetType(), typeof(TItem), this);
        }

        public virtual void OnIsVisibleChanged()
        {
        }

        /// <summary>
        /// With CanAbort.No a false CanClose vetoes the close; otherwise the list stops loading,
        /// drops its scope handlers and closes.
        /// </summary>
        public bool TryClose(CanAbort canAbort)
        {
            if (canAbort == CanAbort.No && !CanClose())
            {
                return false;
            }

            OnUnsubscribeFromEvents();
            Close();
            return true;
        }

        #endregion

        /// <summary>Built on first use: the pane name, then the selection the list shows and its search.</summary>
        protected virtual ITitleBuilder TitleController => titleController ?? (titleController = CreateTitleController());

        protected virtual ITitleBuilder CreateTitleController()
        {
            return new PaneNameSelectionAndSearchTitleBuilder(PaneName, MultiSelection ? SupportsMultiSelection.Yes : SupportsMultiSelection.No, TitleGenerationRules);
        }

        /// <summary>The builder the list's items are read with.</summary>
        protected abstract DbItemBuilder<TItem> GetBuilder();

        protected override IItemsProvider<TItem> CreateItemsProvider()
        {
            return CreateDbItemsProvider(GetBuilder());
        }

        /// <summary>Fills the list with the items the filter selects.</summary>
        public virtual void Load(DbFilter filter)
        {
            GetAndLoadModelItems(filter);
        }

        /// <summary>Fills the list with all items.</summary>
        public void Load()
        {
            Load(null);
        }

        /// <summary>Items added through the scope are read with the list's columns and added.</summary>
        public virtual void OnAdded(IList<TItem> addedItems)
        {
            GetBuilder().Reload(addedItems, GetAttributeDefinitions(), null);
            if (ItemAddedDecorator == null)
            {
                AddToList(addedItems);
                return;
            }

            foreach (var item in addedItems)
            {
                ItemAddedDecorator.ItemAdded(this, item);
            }
        }

        /// <summary>Adds a row for the item (what the item-added decorators call).</summary>
        public void AddItem(TItem item)
        {
            AddToList(new[] { item });
        }

        public void ScrollIntoView(TVmItem item)
        {
            View.ScrollSelectedIntoView(item);
        }

        /// <summary>Adds rows for the items that the list does not show yet.</summary>
        protected void AddToList(IEnumerable<TItem> items)
        {
            var shown = Items.Select(vm => vm.Item).ToList();
            var vmItems = CreateViewModels(items.Where(item => !shown.Contains(item))).AsList();
            vmItems.ForEach(OnItemVmAdded);
            Items.AddRangeUnique(vmItems);
            Notify(() => Items);
        }

        /// <summary>The rows of the edited items show their new values.</summary>
        protected virtual void OnEdited(IEnumerable<TItem> editedItems)
        {
            var edited = editedItems.AsList();
            foreach (var vm in Items.Where(vm => edited.Contains(vm.Item)).ToList())
            {
                vm.Refresh(edited.First(item => item.Equals(vm.Item)));
            }
        }

        /// <summary>The rows of the deleted items leave the list.</summary>
        protected virtual void OnDeleted(IList<TItem> deletedItems)
        {
            OnDeleteVM(Items.Where(vm => deletedItems.Contains(vm.Item)).ToList());
        }

        protected virtual void OnDeleteVM(IEnumerable<TVmItem> toDelete)
        {
            foreach (var vm in toDelete.ToList())
            {
                Items.Remove(vm);
            }

            Notify(() => Items);
        }

        /// <summary>The selected rows' items become the scope's selection, and the list the focus.</summary>
        protected virtual void SelectionChanged(IList items)
        {
            Selection.OnSelectionChanged(items);
        }

        /// <summary>A double click on a row; the derived lists open what the row shows.</summary>
        protected virtual void OnDoubleClick()
        {
        }

        /// <summary>Refresh reloads the list; the derived lists handle the other keys.</summary>
        protected virtual void HandleKeyCommand(KeyCommand command)
        {
            if (command == Frontend.Controls.WPF.Lists.KeyCommand.REFRESH)
            {
                ReloadAll();
            }
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();
            OnSubscribeToGenericItemEvents();
            Scope.For<ISearch>().Selection.Changed.After += SearchesChanged;
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            OnUnsubscribeFromGenericItemEvents();
            Scope.RemoveAllHandlersFor(this);
        }

        /// <summary>
        /// The scope's search selection changed (a saved, quick or advanced search picked or
        /// cleared in the perspective's search pane); a list that can be searched applies it.
        /// </summary>
        protected virtual void OnSearchChanged(IEnumerable<ISearch> searches)
        {
        }

        private void SearchesChanged(IList<ISearch> searches) => OnSearchChanged(searches);

        /// <summary>Listens to the scope's add, edit and delete of TItem.</summary>
        protected virtual void OnSubscribeToGenericItemEvents()
        {
            Scope.For<TItem>().Add.After += ItemsAdded;
            Scope.For<TItem>().Edit.After += ItemsEdited;
            Scope.For<TItem>().Delete.After += ItemsDeleted;
        }

        protected virtual void OnUnsubscribeFromGenericItemEvents()
        {
            Scope.For<TItem>().Add.After -= ItemsAdded;
            Scope.For<TItem>().Edit.After -= ItemsEdited;
            Scope.For<TItem>().Delete.After -= ItemsDeleted;
        }

        private void ItemsAdded(IList<TItem> items) => OnAdded(items);

        private void ItemsEdited(IList<TItem> items) => OnEdited(items);

        private void ItemsDeleted(IList<TItem> items) => OnDeleted(items);
    }
}
