using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Languages;

namespace Frontend.Controls.WPF.TreeView
{
    /// <summary>
    /// The most basic implementation of a tree item without any meaning except
    /// being environment for sub items. Provides context menu items for expanding
    /// and collapsing subtrees.
    /// </summary>
    public abstract class TreeViewItemViewModel : ViewModelBase
    {
        // represents the a dummy child whose sub-tree is empty
        protected static readonly TreeViewItemViewModel DummyChild = new DummyTreeViewItemViewModel();

        /// <summary>
        /// Placeholder shared by all nodes; a node holding only this child has children not yet
        /// loaded.
        /// </summary>
        private bool isExpanded;

        private bool isSelected;

        protected TreeViewItemViewModel()
        {
            Children = new ObservableCollection<TreeViewItemViewModel>();
            // Children are shown sorted by Label through the default collection view, while the
            // collection itself keeps insertion order.
            CollectionViewSource.GetDefaultView(Children).SortDescriptions.Add(
                new SortDescription("Label", ListSortDirection.Ascending));
        }

        public ObservableCollection<TreeViewItemViewModel> Children { get; protected set; }

        /// <summary>
        /// Represents the sub-tree of the receiver. Used for searching nodes
        /// that contain specific information. By default just children, overwrite
        /// for different behavior.
        /// </summary>
        public virtual IEnumerable<TreeViewItemViewModel> SubTree
        {
            // Depth-first, node before its descendants; the dummy child contributes nothing, so
            // unloaded subtrees are not searched or loaded.
            get
            {
                yield return this;
                foreach (var item in Children.SelectMany(x => x.SubTree))
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Represents the actual underlying (domain) object of the implementing object.
        /// Is null by default, must be overriden to provide different property.
        /// </summary>
        public virtual object DataObject => null;

        /// <summary>
        /// True only while the node still waits for its first expansion.
        /// </summary>
        public bool HasDummyChild => Children.Count == 1 && Children[0] == DummyChild;

        public bool IsExpanded
        {
            get => isExpanded;
            // The setter runs the upward expansion and lazy load even when the value is unchanged,
            // so setting true again still reaches the parent.
            set
            {
                if (isExpanded != value)
                {
                    isExpanded = value;
                    OnPropertyChanged(nameof(IsExpanded));
                }

                // Expand all the way up to the root.
                if (isExpanded && Parent != null)
                    Parent.IsExpanded = true;

                // Lazy load the child items, if necessary.
                if (HasDummyChild)
                {
                    // The dummy is removed before LoadChildren so loaded children are not mixed
                    // with it; this runs on any IsExpanded set, including false.
                    Children.Remove(DummyChild);
                    LoadChildren();
                }
            }
        }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected == value)
                    return;
                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Represents a string that is displayed by a view. By default
        /// empty string, overwrite in inheriting class for different
        /// behavior.
        /// </summary>
        public virtual string Label => string.Empty;

        public TreeViewItemViewModel Parent { get; protected set; }

        public bool HasChildren => Children.Count > 0;

        /// <summary>
        /// Adds an item to the receivers <see cref="Children" />.
        /// </summary>
        /// <param name="item">item to add</param>
        public void AddChild(TreeViewItemViewModel item)
        {
            // The parent link is set after adding; IsExpanded relies on it to open ancestors.
            Children.Add(item);
            item.Parent = this;
        }

        /// <summary>
        /// Adds a list of items to the <see cref="Children" /> of the receiver.
        /// </summary>
        /// <param name="items">items that should be added</param>
        public void AddChild(IEnumerable<TreeViewItemViewModel> items)
        {
            foreach (var item in items)
            {
                AddChild(item);
            }
        }

        /// <summary>
        /// Deselects all items in the sub-tree, in other words, all the children are iterated
        /// recursively and <code>IsSelected</code> will be set to false for all items in the
        /// collection.
        /// </summary>
        public void DeselectItemsInSubTree()
        {
            IsSelected = false;
            if (HasChildren)
            {
                foreach (var item in Children)
                {
                    item.DeselectItemsInSubTree();
                }
            }
        }

        /// <summary>
        /// Expanding the parent also expands every ancestor above it, because the IsExpanded setter
        /// propagates upward.
        /// </summary>
        public void ExpandAllAncestors()
        {
            if (Parent != null)
            {
                Parent.IsExpanded = true;
            }
        }

        /// <summary>
        /// Collapses all the children of the receiver, should be invoked through a <code>DelegateCommand</code>.
        /// In particular, all sub-trees indirectly <code>IsExpanded</code> will be set to false.
        /// </summary>
        /// <param name="param"></param>
        public void CollapseAllChildren(object param)
        {
            ChangeIsExpandedRecursive(false);
        }

        /// <summary>
        /// Expands all the children of the receiver, should be invoked through a <code>DelegateCommand</code>.
        /// In particular, all sub-trees indirectly <code>IsExpanded</code> will be set to true.
        /// </summary>
        /// <param name="param"></param>
        public void ExpandAllChildren(object param)
        {
            ChangeIsExpandedRecursive(true);
        }

        /// <summary>
        /// The node is expanded first so lazy children are loaded before recursion visits them;
        /// collapsing also loads unloaded children, because the setter loads them whenever the
        /// dummy is present.
        /// </summary>
        protected void ChangeIsExpandedRecursive(bool expanded)
        {
            IsExpanded = expanded;

            if (!HasChildren) return;
            foreach (var item in Children)
            {
                item.ChangeIsExpandedRecursive(expanded);
            }
        }

        /// <summary>
        /// Adds expand-subtree and collapse-subtree entries that act on this node and all its
        /// descendants.
        /// </summary>
        protected virtual void CreateContextMenuItems(ObservableCollection<ContextMenuItemViewModel> menuItems)
        {
            var expandCommand = new DelegateCommand(ExpandAllChildren);
            var expandMenuItem = new ContextMenuItemViewModel(Language.GetLang("LANG_EXPAND_SUBTREE"), expandCommand);
            menuItems.Add(expandMenuItem);

            var collapseCommand = new DelegateCommand(CollapseAllChildren);
            expandMenuItem = new ContextMenuItemViewModel(Language.GetLang("LANG_COLLAPSE_SUBTREE"), collapseCommand);
            menuItems.Add(expandMenuItem);
        }

        /// <summary>
        /// Method which is called when an item is expanded for the first time. This can be
        /// used to load child items lazily. By default it doesn't do anything, must be
        /// overwritten by inheriting class.
        /// </summary>
        protected virtual void LoadChildren()
        {
        }

        // DummyChild type class
        private sealed class DummyTreeViewItemViewModel : TreeViewItemViewModel
        {
            public override IEnumerable<TreeViewItemViewModel> SubTree
            {
                get { return Enumerable.Empty<TreeViewItemViewModel>(); }
            }
        }
    }
}
