using System.Collections.Generic;

namespace Desktop.Common.CommonDialogs
{
    /// <summary>
    /// One entity in the tree of SelectSingleEntityInHierarchyViewModel, with the entities below it.
    /// </summary>
    public class HierarchicalEntityViewModel<T>
    {
        public HierarchicalEntityViewModel(T item, IList<HierarchicalEntityViewModel<T>> children)
        {
            Item = item;
            Children = children;
        }

        public T Item { get; }

        public IList<HierarchicalEntityViewModel<T>> Children { get; }
    }
}
