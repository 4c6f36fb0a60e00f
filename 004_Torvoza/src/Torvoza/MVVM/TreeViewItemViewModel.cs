using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;

namespace Torvoza.MVVM {
    /// <summary>
    /// Represents a tree view item
    /// </summary>
    public abstract class TreeViewItemViewModel : ViewModelBase {

        #region Data
        /// <summary>
        /// A read only dummy child.
        /// </summary>
        protected static readonly TreeViewItemViewModel DummyChild = new DummyTreeViewItemViewModel();

        private bool isExpanded;
        private bool isSelected;
        #endregion

        #region Constructors
        /// <summary>
        /// An abstract tree view item type
        /// </summary>
        public TreeViewItemViewModel() {
            Children = new ObservableCollection<TreeViewItemViewModel>();
        }
        #endregion

        #region Public Properties


        /// <summary>
        /// The tree view item's child collection.
        /// </summary>
        public ObservableCollection<TreeViewItemViewModel> Children {
            get;
            protected set;
        }

        /// <summary>
        /// Returns the underlying data object. May return null if no or several data objects underly the tree selection.
        /// </summary>
        public virtual object DataObject {
            get { return null; }
        }

        /// <summary>
        /// Returns true if the tree view item has only the dummy child.
        /// </summary>
        public bool HasDummyChild {
            get {
                // The shared static DummyChild marks a node whose children have not been loaded
                // yet. It is matched by reference, and only when it is the sole child.
                return Children.Count == 1 && Children[0] == DummyChild;
            }
        }

        /// <summary>
        ///Gets/Sets whether the tree view item is expanded.
        /// </summary>
        public bool IsExpanded {
            get { return isExpanded; }
            // The parent and lazy-load steps run even when the value is unchanged, so setting true
            // again still loads any pending children.
            set {
                if (isExpanded != value) {
                    isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }

                // expand all the way up to the root
                if (isExpanded && Parent != null) {
                    Parent.IsExpanded = true;
                }

                // Lazy load the child items, if necessary.
                if (this.HasDummyChild) {
                    // The dummy is removed before LoadChildren runs, so the override starts from
                    // an empty collection.
                    this.Children.Remove(DummyChild);
                    this.LoadChildren();
                }

            }
        }

        /// <summary>
        /// Gets/sets whether the TreeViewItem is selected. default = false
        /// </summary>
        public bool IsSelected {
            get { return isSelected; }
            set {
                if (isSelected == value) {
                    //are equal...so exit and do not set.
                    return;
                }

                //are NOT equal...so set it.
                isSelected = value;

                // Notify the world
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Returns name of the tree view item.
        /// </summary>
        public virtual String Label {
            get { return String.Empty; }
        }

        /// <summary>
        /// Returns the parent item.
        /// </summary>
        public TreeViewItemViewModel Parent {
            get;
            protected set;
        }

        /// <summary>
        /// Returns true if there are child items.
        /// </summary>
        public bool HasChildren {
            get {
                return this.Children.Count > 0;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Adds a child to the children.
        /// </summary>
        public void AddChild(TreeViewItemViewModel item) {
            this.Children.Add(item);
            // Parent is set here. Children added straight to Children keep a null Parent and do
            // not propagate expansion upward.
            item.Parent = this;
        }

        /// <summary>
        /// Deselects all items in the sub tree.
        /// </summary>
        public void DeselectItemsInSubTree() {
            IsSelected = false;
            if (HasChildren) {
                foreach (TreeViewItemViewModel item in this.Children) {
                    item.DeselectItemsInSubTree();
                }
            }
        }

        /// <summary>
        /// Expands all ancestors of the tree view item.
        /// </summary>
        public void ExpandAllAncestors() {
            // expand all the way up to the root
            if (Parent != null) {
                Parent.IsExpanded = true;
            }
        }
        #endregion

        #region Context Menu commands
        /// <summary>
        /// Collapses all children.
        /// </summary>
        public void CollapseAllChildren(Object param) {
            ChangeIsExpandedRecursive(false);
        }

        /// <summary>
        /// Expands all children.
        /// </summary>
        public void ExpandAllChildren(Object param) {
            ChangeIsExpandedRecursive(true);
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Recursively changes the expand state of this tree view item and all of its children.
        /// Also lazy loads the children.
        /// </summary>
        /// <param name="expanded">true/false for expand state.</param>
        protected void ChangeIsExpandedRecursive(bool expanded) {
            // Expanding first loads any lazy children, so the loop below also reaches the newly
            // loaded nodes.
            this.IsExpanded = expanded;

            if (HasChildren) {
                foreach (TreeViewItemViewModel item in this.Children) {
                    item.ChangeIsExpandedRecursive(expanded);
                }
            }
        }

        /// <summary>
        /// Creates default context menu items for the tree view item.
        /// </summary>
        protected virtual void CreateContextMenuItems(ObservableCollection<ContextMenuItemViewModel> menuItems) {

            ICommand expandAll = new DelegateCommand(this.ExpandAllChildren);
            var expandSubTreeMenuItem = new ContextMenuItemViewModel(Torvoza.Galtenix.Language.Language.GetLang("LANG_EXPAND_SUBTREE"), expandAll);
            menuItems.Add(expandSubTreeMenuItem);


            ICommand collapseAll = new DelegateCommand(this.CollapseAllChildren);
            // The variable is reused for the collapse item. Each call adds two entries.
            expandSubTreeMenuItem = new ContextMenuItemViewModel(Torvoza.Galtenix.Language.Language.GetLang("LANG_COLLAPSE_SUBTREE"), collapseAll);
            menuItems.Add(expandSubTreeMenuItem);

        }

        /// <summary>
        /// Loads the child items. Override to lazy load the children.
        /// </summary>
        protected virtual void LoadChildren() {
        }
        #endregion


        #region DummyTreeViewItemViewModel

        /// <summary>
        /// Has no children and no data. It exists only to be the DummyChild sentinel.
        /// </summary>
        private class DummyTreeViewItemViewModel : TreeViewItemViewModel {
            public DummyTreeViewItemViewModel()
                : base() {

            }
        }

        #endregion
    }
}
