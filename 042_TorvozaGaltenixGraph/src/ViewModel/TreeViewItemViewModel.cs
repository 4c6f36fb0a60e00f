using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using Torvoza.Galtenix.Graph.Model;

using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Commands;
using Languages;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    using Language = Languages.Language;
    /// <summary>
    /// Base for tree items. It provides lazy child loading through a placeholder child, expansion
    /// that climbs to the root, and per-diagram usage flags.
    /// </summary>
    public class TreeViewItemViewModel : INotifyPropertyChanged
    {
        #region data

        protected readonly TreeViewViewModel _treeViewVM;
        protected readonly TreeViewItemViewModel _parent;
        protected readonly ObservableCollection<TreeViewItemViewModel> _children;

        protected bool _isContextItem;
        protected bool _isExpanded;
        protected bool _isSelected;

        protected bool _isCanBeUsedInCurrentDiagram;
        protected bool _isUsedInCurrentDiagram;

        /// <summary>
        /// One shared placeholder. Its presence as the only child marks children as not yet loaded
        /// and makes the TreeView show an expander. It is built by the private constructor, so it
        /// has no parent and no children collection.
        /// </summary>
        protected static readonly TreeViewItemViewModel DummyChild = new TreeViewItemViewModel();
        #endregion // Data

        public event PropertyChangedEventHandler PropertyChanged;

        #region constructor

        /// <summary>
        /// Constructor of a new TreeViewItemViewModel.
        /// </summary>
        /// <param name="treeViewVM">The ViewModel of the received TreeView.</param>
        /// <param name="parent">This item's parent item.</param>
        /// <param name="lazyLoadChildren">Whether the item's child members will be loaded lazily.</param>
        protected TreeViewItemViewModel(TreeViewViewModel treeViewVM, TreeViewItemViewModel parent, bool lazyLoadChildren)
        {
            _treeViewVM = treeViewVM;
            _parent = parent;
            _children = new ObservableCollection<TreeViewItemViewModel>();

            // Items start as usable. The flag is cleared only through the subtree and ancestor
            // helpers below.
            _isCanBeUsedInCurrentDiagram = true;

            if (lazyLoadChildren)
                _children.Add(DummyChild);
        }

        /// <summary>
        /// Private constructor part to create dummies.
        /// </summary>
        private TreeViewItemViewModel()
        {
        }
        #endregion // Constructors

        #region properties

        /// <summary>
        /// Property returning all children of this tree menu node.
        /// </summary>
        public ObservableCollection<TreeViewItemViewModel> Children
        {
            get { return _children; }
        }

        /// <summary>
        /// Property to get which items are shown in the context menu.
        /// </summary>
        public ObservableCollection<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                ObservableCollection<ContextMenuItemViewModel> menuCollection = new ObservableCollection<ContextMenuItemViewModel>();
                CreateContextMenuItems(menuCollection);
                return menuCollection;
            }
        }

        public virtual object DataObject
        {
            get { return null; }
        }

        public bool HasDummyChild
        {
            // The placeholder counts only when it is the sole child.
            get { return this.Children.Count == 1 && this.Children[0] == DummyChild; }
        }

        /// <summary>
        /// Boolean indicating whether this menu item can be added to a diagram for the current context member.
        /// </summary>
        public bool IsCanBeUsedInCurrentDiagram
        {
            get
            {
                return _isCanBeUsedInCurrentDiagram;
            }
            // The setter is private, so outside code changes this only through the usage flag and
            // the subtree helpers.
            private set
            {
                if (_isCanBeUsedInCurrentDiagram == value)
                    return;

                _isCanBeUsedInCurrentDiagram = value;
                OnPropertyChanged("IsCanBeUsedInCurrentDiagram");
            }
        }

        /// <summary>
        /// Boolean that indicates whether this menu item is contained in the context of the current member in the other tree view.
        /// </summary>
        public bool IsContextItem
        {
            get { return _isContextItem; }
            set
            {
                if (_isContextItem == value)
                    return;

                _isContextItem = value;
                OnPropertyChanged("IsContextItem");
            }
        }

        /// <summary>
        /// Gets/sets whether the TreeViewItem 
        /// associated with this object is expanded.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            // The change is raised only when the value differs, but the climb to the parent and
            // the lazy load run on every assignment, including false. Recursive walks through
            // IsExpanded therefore load children before visiting them and never meet the
            // placeholder.
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }

                // Expand all the way up to the root.
                if (_isExpanded && _parent != null)
                    _parent.IsExpanded = true;

                // Lazily load the child objects, if necessary.
                if (HasDummyChild)
                {
                    // The placeholder is removed first, so loaded children are not mixed with it
                    // and HasDummyChild turns false, which prevents a second load.
                    this.Children.Remove(DummyChild);
                    LoadChildren();
                }
            }
        }

        /// <summary>
        /// Gets/sets whether the TreeViewItem
        /// associated with this object is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                    return;

                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Boolean that indicates whether this menu item is already part of the current diagram.
        /// </summary>
        public bool IsUsedInCurrentDiagram
        {
            get
            {
                return _isUsedInCurrentDiagram;
            }
            set
            {
                if (_isUsedInCurrentDiagram == value)
                    return;

                _isUsedInCurrentDiagram = value;
                OnPropertyChanged("IsUsedInCurrentDiagram");
                // The value is negated: an item now used in the diagram makes itself, its subtree
                // and its room/level ancestors unusable, and clearing it makes them usable again.
                HandleUsedInCurrentDiagramChanged(!_isUsedInCurrentDiagram);
            }
        }

        /// <summary>
        /// The string displayed in the tree view menu.
        /// </summary>
        public virtual string Label
        {
            get { return ""; }
        }

        public TreeViewItemViewModel Parent
        {
            get { return _parent; }
        }
        
        #endregion // Properties

        #region functions

        /// <summary>
        /// Indicates whether this item contains child items.
        /// </summary>
        /// <returns>True, iff this item contains child items.</returns>
        public bool ContainsChildren()
        {
            return _children.Count > 0;
        }

        /// <summary>
        /// Sets the IsSelected attribute to false for all items in this tree, including this item.
        /// </summary>
        public void DeselectItemsInSubTree()
        {
            this.IsSelected = false;

            if (ContainsChildren())
            {
                foreach (TreeViewItemViewModel child in _children)
                    if (child != DummyChild)
                        child.DeselectItemsInSubTree();
            }
        }

        /// <summary>
        /// Sets IsExpanded attribute for this item's parent and all its ancestors to true.
        /// </summary>
        public void ExpandAllAncestors()
        {
            // One assignment is enough because the IsExpanded setter keeps climbing through each
            // further ancestor.
            if (_parent != null)
                _parent.IsExpanded = true;
        }

        /// <summary>
        /// Resets all the flags that might change at the context switch of the neighbour tree view. Also resets
        /// all the flags in the child items.
        /// </summary>
        public void ResetPropertiesOnContextChange()
        {
            // Fields are written directly instead of through the setters, so clearing
            // IsUsedInCurrentDiagram does not set off the subtree and ancestor propagation. Each
            // child resets itself in the recursion below.
            if (!_isCanBeUsedInCurrentDiagram)
            {
                _isCanBeUsedInCurrentDiagram = true;
                OnPropertyChanged("IsCanBeUsedInCurrentDiagram");
            }
            if (_isContextItem)
            {
                _isContextItem = false;
                OnPropertyChanged("IsContextItem");
            }
            if (_isUsedInCurrentDiagram)
            {
                _isUsedInCurrentDiagram = false;
                OnPropertyChanged("IsUsedInCurrentDiagram");
            }
            
            if (ContainsChildren())
            {
                foreach (TreeViewItemViewModel child in _children)
                {
                    if (child != DummyChild)
                        child.ResetPropertiesOnContextChange();
                }
            }
        }

        /// <summary>
        /// Changes the IsExpanded  attribute to the received value for this item and all children recursively.
        /// </summary>
        /// <param name="expanded">value to set to</param>
        protected void ChangeIsExpandedRecursive(bool expanded)
        {
            IsExpanded = expanded;

            if (ContainsChildren())
            {
                foreach (TreeViewItemViewModel child in _children)
                {
                    child.ChangeIsExpandedRecursive(expanded);
                }
            }
        }

        /// <summary>
        /// Creates the tree item's context menu options.
        /// </summary>
        protected virtual void CreateContextMenuItems(ObservableCollection<ContextMenuItemViewModel> menuItems)
        {
            // New commands and menu entries are created on every ContextMenuItems read.
            DelegateCommand expandAllCommand = new DelegateCommand(ExpandAllChildren);
            ContextMenuItemViewModel item = new ContextMenuItemViewModel(
                Language.GetLang("LANG_EXPAND_SUBTREE"), expandAllCommand);
            menuItems.Add(item);

            DelegateCommand collapseAllCommand = new DelegateCommand(CollapseAllChildren);
            item = new ContextMenuItemViewModel(
                Language.GetLang("LANG_COLLAPSE_SUBTREE"), collapseAllCommand);
            menuItems.Add(item);
        }

        /// <summary>
        /// Lazy load the child items.
        /// </summary>
        protected virtual void LoadChildren()
        {
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The property's name.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Recursively sets the IsCanBeUsedInCurrentDiagram property to the received value for all child items of 
        /// this tree view node as well as the node itself.
        /// </summary>
        /// <param name="canBeUsed"> Value to set to </param>
        protected void SetCanBeUsedInCurrentDiagramForSubTree(bool canBeUsed)
        {
            this.IsCanBeUsedInCurrentDiagram = canBeUsed;

            if (_children.Count == 0)
                return;

            foreach (TreeViewItemViewModel item in _children)
                if (item != DummyChild)
                    item.SetCanBeUsedInCurrentDiagramForSubTree(canBeUsed);
        }

        private void CollapseAllChildren(object param)
        {
            ChangeIsExpandedRecursive(false);
        }

        private void ExpandAllChildren(object param)
        {
            ChangeIsExpandedRecursive(true);
        }

        private void HandleUsedInCurrentDiagramChanged(bool canBeUsed)
        {
            SetCanBeUsedInCurrentDiagramForSubTree(canBeUsed);

            // The walk stops at the first ancestor that is neither a RoomItemViewModel nor a
            // RoomLevelItemViewModel. Example: for a room under a level under some other item,
            // marking the room used sets the level's flag and stops there.
            TreeViewItemViewModel current = _parent;
            while (current != null && (current is RoomItemViewModel || current is RoomLevelItemViewModel))
            {
                current.IsCanBeUsedInCurrentDiagram = canBeUsed;
                current = current._parent;
            }
        }
        #endregion // Functions
    }


}
