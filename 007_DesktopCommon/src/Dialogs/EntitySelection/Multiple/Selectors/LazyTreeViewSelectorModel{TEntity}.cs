/*
 * Turns a lazy tree view model into an inner selector. Tree selection and double-click events
 * become single-entity lists fired through weak events. The constructor subscribes to the tree and
 * loads it immediately. Unload unloads the tree and detaches both handlers again.
 */
using System.Collections.Generic;
using Frontend.Controls.WPF.LazyTreeView;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Infrastructure.ORM;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors
{
    public class LazyTreeViewSelectorModel<TEntity> : ViewModelBase<LazyTreeViewSelectorView>, IInnerSelectorViewModel<TEntity>
        where TEntity : DbParametricItem, new()
    {
        /// <summary>
        /// Fired with the entity that was double-clicked, as a one-element list.
        /// </summary>
        public WeakEvent<IList<TEntity>> AddToList { get; set; } = new WeakEvent<IList<TEntity>>();
        /// <summary>
        /// Fired with the current entity selection: one element, or empty when nothing is selected.
        /// </summary>
        public WeakEvent<IList<TEntity>> SelectionChanged { get; set; } = new WeakEvent<IList<TEntity>>();

        public LazyTreeViewSelectorModel(LazyTreeViewViewModel treeViewViewModel) : base(new LazyTreeViewSelectorView())
        {
            this.TreeViewViewModel = treeViewViewModel;
            
            Load();
        }

        public LazyTreeViewViewModel TreeViewViewModel { get; }

        public void OnFinalSelectionChanged(IList<TEntity> entitiesAdded, IList<TEntity> entitiesRemoved)
        {
        }

        public void Load()
        {
            // Each call adds the handlers again, so a Load after construction without a matching
            // Unload would make every event fire twice.
            TreeViewViewModel.OnSelectionChanged += OnSelectionChanged;
            TreeViewViewModel.OnDoubleClicked += OnDoubleClicked;

            TreeViewViewModel.Load();
        }

        public void Unload()
        {
            TreeViewViewModel.Unload();

            TreeViewViewModel.OnSelectionChanged -= OnSelectionChanged;
            TreeViewViewModel.OnDoubleClicked -= OnDoubleClicked;
        }


        protected virtual void OnSelectionChanged(ILazyTreeViewItem selectedItem)
        {
            // A null selection fires an empty list, so listeners clear their selection.
            if (selectedItem == null)
            {
                SelectionChanged.Fire(new List<TEntity>());
                return;
            }

            // Selecting an item that is not a TEntity, such as a branch, fires nothing, so
            // listeners keep the previous selection.
            if (selectedItem.Item is TEntity selectedLeaf)
            {
                SelectionChanged.Fire(new List<TEntity>() { selectedLeaf });
            }
        }

        protected virtual void OnDoubleClicked(ILazyTreeViewItem selectedItem)
        {
            if (selectedItem.Item is TEntity selectedLeaf)
            {
                AddToList.Fire(new List<TEntity>() { selectedLeaf });
            }
        }
    }
}
