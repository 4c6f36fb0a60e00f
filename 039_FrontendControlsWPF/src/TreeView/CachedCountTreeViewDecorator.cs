/*
 * Reports a child count from a function of the model, caching the result and using -1 as the
 * not-yet-known marker.
 */
using System;

namespace Frontend.Controls.WPF.TreeView
{
    public class CachedCountTreeViewDecorator<T> : TreeViewDecorator<T>
    {
        private readonly Func<T, int?> getChildrenCount;

        private int? childrenCount = -1;

        public CachedCountTreeViewDecorator(ITreeItemViewModel<T> owner, Func<T, int?> getChildrenCount) : base(owner)
        {
            this.getChildrenCount = getChildrenCount;
        }

        public override int? ChildrenCount
        {
            get
            {
                // A -1 answer is asked again on the next read; null is cached, since null == -1 is
                // false.
                if (childrenCount == -1)
                {
                    childrenCount = getChildrenCount(Model);
                }

                return childrenCount;
            }
        }
    }
}
