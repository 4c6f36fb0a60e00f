/*
 * Wraps a lazy tree view model so it can serve as an inner selector in the multi-selection dialog.
 * Load subscribes to the tree's selection and double-click events and then loads the tree. Unload
 * unloads the tree before unsubscribing. The constructor calls Load, so a new instance is already
 * live. Selecting a TEntity node reports it as the selection, double-clicking one asks for it to
 * be added, and right-hand changes hide or show the matching tree nodes.
 */
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF.LazyTreeView;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors
{
    public class LazyTreeViewSelectorModel<TEntity, TTreeViewConfig> : ViewModelBase<IView>, IInnerSelectorViewModel<TEntity>
        where TEntity : DbParametricItem, new()
        where TTreeViewConfig : LazyTreeViewConfiguration
    {
        private string tabTitle;

        public WeakEvent<IList<TEntity>> AddToList { get; set; } = new WeakEvent<IList<TEntity>>();
        public WeakEvent<IList<TEntity>> SelectionChanged { get; set; } = new WeakEvent<IList<TEntity>>();

        public LazyTreeViewSelectorModel(ILazyTreeViewModel<TTreeViewConfig> treeViewViewModel, TTreeViewConfig config, IView view)
            :base(view)
        {
            TreeViewViewModel = treeViewViewModel;
            Load(config);
            tabTitle = Language.GetLang("LANG_CHOOSE");
        }

        public ILazyTreeViewModel<TTreeViewConfig> TreeViewViewModel { get; }

        public string TabTitle
        {
            get => tabTitle;
            set
            {
                tabTitle = value;
                Notify(nameof(TabTitle));
            }
        }

        /// <summary>
        /// Calls the tree's own Unload and Load, not this class's, so the event subscriptions
        /// survive the filter change. The existing Config is reused with only RootNodeTypeFilter
        /// replaced.
        /// </summary>
        public void UpdateContextFilter(DbFilter newContextFilter)
        {
            TreeViewViewModel.Unload();
            TreeViewViewModel.Config.RootNodeTypeFilter = newContextFilter;
            TreeViewViewModel.Load(TreeViewViewModel.Config);
        }

        public void OnRightHandSideItemsAddedOrRemoved(IList<TEntity> itemsAddedOnRightSide, IList<TEntity> itemsRemovedFromRightSide)
        {
            // Empty lists are skipped, so the tree is asked to hide or show only when something
            // changed.
            if (itemsAddedOnRightSide.Any())
            {
                TreeViewViewModel.HideTreeViewItemsFor(itemsAddedOnRightSide);
            }

            if (itemsRemovedFromRightSide.Any())
            {
                TreeViewViewModel.ShowTreeViewItemsFor(itemsRemovedFromRightSide);
            }
        }

        public void Load(TTreeViewConfig config)
        {
            TreeViewViewModel.OnSelectionChanged += OnSelectionChanged;
            TreeViewViewModel.OnDoubleClicked += OnDoubleClicked;

            TreeViewViewModel.Load(config);
        }

        public void Unload()
        {
            TreeViewViewModel.Unload();
            TreeViewViewModel.OnSelectionChanged -= OnSelectionChanged;
            TreeViewViewModel.OnDoubleClicked -= OnDoubleClicked;
        }


        /// <summary>
        /// A null node clears the selection by firing an empty list. A node whose item isn't a
        /// TEntity fires nothing, so listeners keep whatever they last received.
        /// </summary>
        protected virtual void OnSelectionChanged(ILazyTreeViewItem selectedItem)
        {
            if (selectedItem == null)
            {
                SelectionChanged.Fire(new List<TEntity>());
                return;
            }

            if (selectedItem.Item is TEntity item)
            {
                SelectionChanged.Fire(new List<TEntity> { item });
            }
        }
        protected virtual void OnDoubleClicked(ILazyTreeViewItem selectedItem)
        {
            // Only TEntity nodes can be added by double-click; other nodes are ignored.
            if (selectedItem.Item is TEntity item)
            {
                AddToList.Fire(new List<TEntity>{ item });
            }
        }
    }
}
