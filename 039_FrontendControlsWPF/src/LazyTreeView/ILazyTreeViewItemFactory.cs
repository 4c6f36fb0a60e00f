/*
 * Source of lazy tree nodes: root nodes, plus Load, LoadAllItems and Unload for the data behind
 * them.
 */
using System.Collections.Generic;

namespace Frontend.Controls.WPF.LazyTreeView
{
    public interface ILazyTreeViewItemFactory
    {
        IEnumerable<ILazyTreeViewItem> GetRootNodes();
        void LoadAllItems();
        void Unload();
        void Load();
    }
}
