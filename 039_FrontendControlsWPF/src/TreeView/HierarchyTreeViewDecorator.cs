/*
 * Supplies a node's children from a function over its model and caches the collection on first
 * read. It reports the node expanded when a direct child is selected or expanded.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Frontend.Controls.WPF.TreeView
{
    public class HierarchyTreeViewDecorator<T, TChild> : TreeViewDecorator<T>
    {
        private readonly Func<T, IEnumerable<ITreeItemViewModel<TChild>>> childrenFunc;

        private System.Collections.ObjectModel.ObservableCollection<ITreeItemViewModel> children;

        public HierarchyTreeViewDecorator(ITreeItemViewModel<T> owner, Func<T, IEnumerable<TChild>> childrenFunc) : base(owner)
        {
            // Raw child models get default view models, each with a new view.
            this.childrenFunc = x => childrenFunc(x).Select(y => new BaseTreeItemViewModel<TChild>(y, new BaseTreeViewItemView()));
        }

        public HierarchyTreeViewDecorator(ITreeItemViewModel<T> owner, Func<T, IEnumerable<ITreeItemViewModel<TChild>>> childrenFunc) : base(owner)
        {
            this.childrenFunc = childrenFunc;
        }

        /// <summary>
        /// childrenFunc runs only once; later changes in the source are not reflected.
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<ITreeItemViewModel> Children => children ?? (children = new System.Collections.ObjectModel.ObservableCollection<ITreeItemViewModel>(childrenFunc(Model)));

        public override bool? IsExpanded
        {
            get
            {
                if (Children.Any(x => x.IsSelected) || Children.Any(x => x.IsExpanded))
                {
                    return true;
                }

                // Null gives no answer, leaving the decision to other sources.
                return null;
            }
        }
    }
}
