/*
 * Reports a node's child count by calling the supplied function on the model at every read,
 * without caching.
 */
using System;

namespace Frontend.Controls.WPF.TreeView
{
    public class CountTreeViewDecorator<T> : TreeViewDecorator<T>
    {
        private readonly Func<T, int?> getChildrenCount;

        public CountTreeViewDecorator(ITreeItemViewModel<T> owner, Func<T, int?> getChildrenCount) : base(owner)
        {
            this.getChildrenCount = getChildrenCount;
        }

        public override int? ChildrenCount => getChildrenCount(Model);
    }
}
