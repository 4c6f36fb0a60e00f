/*
 * Abstract base for tree nodes that hold their children in an ObservableCollection and expose them
 * through that collection's default view. The view sorts by SortIndex descending, then by Name
 * ascending, and re-sorts live. Each node tracks its Parent, which AddChild and RemoveChild keep
 * up to date. Depth, FindRoot and ExpandAllParents walk up these links, while filtering, expanding
 * and collapsing walk down through the children's views. IsSelected and IsExpanded notify on every
 * set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using Frontend.WPF.PropertyChanged;
using Infrastructure.Extensions;

namespace Frontend.Controls.WPF.BasicTreeView
{
    public abstract class TreeItemViewModel : PropertyChangedImpl, ITreeItemViewModel
    {
        private readonly ObservableCollection<ITreeItemViewModel> childrenCollection;
        private bool isSelected;
        private bool isExpanded;

        protected TreeItemViewModel()
        {
            this.childrenCollection = new ObservableCollection<ITreeItemViewModel>();
            // The default view is shared with anything else that takes the default view of this
            // collection, so the sorting and filters set here apply there too.
            this.Children = CollectionViewSource.GetDefaultView(this.childrenCollection);
            // Example: children (1, "B"), (1, "A"), (0, "C") show as A, B, C.
            this.Children.SortDescriptions.Add(new SortDescription(nameof(this.SortIndex), ListSortDirection.Descending));
            this.Children.SortDescriptions.Add(new SortDescription(nameof(this.Name), ListSortDirection.Ascending));
            ((ICollectionViewLiveShaping) this.Children).IsLiveSorting = true;
        }

        public abstract string Name { get; set; }

        public virtual Brush BackgroundBrush { get; } = Brushes.White;

        /// <summary>
        /// IsEmpty reflects the current filter, so a node whose children are all filtered out shows
        /// no expander.
        /// </summary>
        public virtual bool ShowExpander => !this.Children.IsEmpty;

        public bool IsSelected
        {
            get => this.isSelected;
            set
            {
                this.isSelected = value;
                this.Notify(nameof(this.IsSelected));
            }
        }

        public bool IsExpanded
        {
            get => this.isExpanded;
            set
            {
                this.isExpanded = value;
                this.Notify(nameof(this.IsExpanded));
            }
        }

        public TreeItemViewModel Parent { get; private set; }
        public ICollectionView Children { get; }

        /// <summary>
        /// Counts parent links: a root is 0 and a grandchild of the root is 2.
        /// </summary>
        public int Depth => this.GetDepth(0);

        /// <summary>
        /// The child is not detached from any earlier parent; only its Parent reference is
        /// overwritten.
        /// </summary>
        public void AddChild(TreeItemViewModel child)
        {
            this.childrenCollection.Add(child);
            child.Parent = this;
        }

        public void RemoveChild(TreeItemViewModel child)
        {
            this.childrenCollection.Remove(child);
            child.Parent = null;
        }

        public void AddChildren(IEnumerable<TreeItemViewModel> children)
        {
            foreach (var child in children)
            {
                this.AddChild(child);
            }
        }

        public void FilterAllChildren(Func<TreeItemViewModel, bool> predicate)
        {
            FilterAllChildren(this.Children, predicate);
        }

        public void ResetAllChildrenFilter()
        {
            ResetAllChildrenFilter(this.Children);
        }

        public void ExpandAll()
        {
            this.SetIsExpanded(true);
        }

        public void CollapseAll()
        {
            this.SetIsExpanded(false);
        }

        public TreeItemViewModel FindRoot()
        {
            return FindRoot(this);
        }

        /// <summary>
        /// Expands the node and every ancestor up to the root.
        /// </summary>
        public void ExpandAllParents()
        {
            this.IsExpanded = true;
            var parent = this.Parent;
            while (parent != null)
            {
                parent.IsExpanded = true;
                parent = parent.Parent;
            }
        }

        public abstract int SortIndex { get; }

        protected int GetDepth(int currentDepth)
        {
            // For a grandchild: GetDepth(0) calls the parent's GetDepth(1), which calls the root's
            // GetDepth(2), and the root returns 2.
            return this.Parent == null ? currentDepth : this.Parent.GetDepth(++currentDepth);
        }

        private static void FilterAllChildren(ICollectionView children, Func<TreeItemViewModel, bool> predicate)
        {
            // Recurses over the source collection rather than the view, so children hidden by an
            // earlier filter are filtered again. Deeper views get their filters first, which makes
            // the IsEmpty test below see descendants that are already filtered.
            foreach (var childInChildren in children.SourceCollection.OfType<TreeItemViewModel>().Where(c => c.childrenCollection.Count > 0))
            {
                FilterAllChildren(childInChildren.Children, predicate);
            }

            children.Filter = c =>
            {
                var tt = c as TreeItemViewModel;
                // A node stays visible if it matches or if any of its children survived their own
                // filter. For example, with root, A and B where only B matches, B keeps A visible.
                return tt != null && (predicate(tt) || !tt.Children.IsEmpty);
            };
        }

        private static void ResetAllChildrenFilter(ICollectionView children)
        {
            // The filter is cleared before enumerating the view, so the loop reaches every child,
            // including ones that were hidden.
            children.Filter = null;
            foreach (var childInChildren in children.OfType<TreeItemViewModel>())
            {
                ResetAllChildrenFilter(childInChildren.Children);
            }
        }

        private static TreeItemViewModel FindRoot(TreeItemViewModel treeItemViewModel)
        {
            // Acts as an if: each call returns its parent's result, or the node itself when it has
            // no parent.
            while (treeItemViewModel.Parent != null)
            {
                return FindRoot(treeItemViewModel.Parent);
            }

            return treeItemViewModel;
        }

        private void SetIsExpanded(bool value)
        {
            this.IsExpanded = value;
            // Descendants are reached through the filtered views, so nodes hidden by a filter keep
            // their current expansion state.
            foreach (var child in this.Children.OfType<TreeItemViewModel>().MapDepthFirst(r => r.Children.OfType<TreeItemViewModel>()))
            {
                child.IsExpanded = value;
            }
        }
    }
}
