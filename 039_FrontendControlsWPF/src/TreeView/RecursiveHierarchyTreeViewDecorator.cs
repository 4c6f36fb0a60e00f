/*
 * Builds children whose items are decorated with this same recursion, so a same-typed tree of any
 * depth unfolds as each level's Children is read. The collection is cached after the first read,
 * and each child gets this decorator's owner as Parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;

namespace Frontend.Controls.WPF.TreeView
{
    public class RecursiveHierarchyTreeViewDecorator<T> : TreeViewDecorator<T>
    {
        private readonly Func<T, IEnumerable<ITreeItemViewModel<T>>> childrenFunc;

        private System.Collections.ObjectModel.ObservableCollection<ITreeItemViewModel> children;

        public RecursiveHierarchyTreeViewDecorator(ITreeItemViewModel<T> owner, Func<T, IEnumerable<ITreeItemViewModel<T>>> childrenFunc, bool isLazy = false) : base(owner)
        {
            // Lazy mode also adds Lazy last, so each child shows a placeholder until expanded and
            // its own children are fetched only then.
            if (isLazy)
            {
                this.childrenFunc = x => childrenFunc(x).LazyRecursiveChildren(childrenFunc).Lazy();
            }
            else
            {
                this.childrenFunc = x => childrenFunc(x).RecursiveChildren(childrenFunc);
            }
        }

        public override System.Collections.ObjectModel.ObservableCollection<ITreeItemViewModel> Children
        {
            get
            {
                if (children != null)
                {
                    return children;
                }

                children = new System.Collections.ObjectModel.ObservableCollection<ITreeItemViewModel>(childrenFunc(Model));
                children.ForEach(c => c.Parent = Owner);

                return children;
            }
        }

        public override bool? IsExpanded
        {
            get
            {
                // True when a direct child is selected or expanded; null otherwise, giving no
                // answer.
                if (Children.Any(x => x.IsSelected) || Children.Any(x => x.IsExpanded))
                {
                    return true;
                }

                return null;
            }
        }
    }
}
