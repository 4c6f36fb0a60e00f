/*
 * Tree view settings: search behavior, an added-item effect defaulting to None, and a root node
 * filter defaulting to DbFilter.Empty.
 */
using Infrastructure.ORM;

namespace Frontend.Controls.WPF.LazyTreeView
{
    public class LazyTreeViewConfiguration
    {
        public TreeViewSearchBehavior SearchBehavior { get; set; }
        public TreeViewAddedEffect OnAddedEffect { get; set; } = TreeViewAddedEffect.None;
        public DbFilter RootNodeTypeFilter { get; set; } = DbFilter.Empty;
    }
}
