using Frontend.Controls.WPF.TreeView;

namespace Desktop.Common.LazyTreeViews
{
    /// <summary>
    /// The right-click menu of the article level tree.
    /// </summary>
    public interface IArticleLevelTreeViewModelContextMenuItemsProvider : IContextMenuItemsProvider
    {
    }
}
