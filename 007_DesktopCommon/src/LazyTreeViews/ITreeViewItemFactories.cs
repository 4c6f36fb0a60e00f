using Frontend.Controls.WPF.LazyTreeView;

namespace Desktop.Common.LazyTreeViews
{
    // The item factories of the lazy trees, one per tree, so that each tree view model gets its
    // own factory from the container.

    public interface IArticleTreeViewItemFactory : ILazyTreeViewItemFactory<DbParametricItemTreeViewConfig>
    {
    }

    public interface ILazyArticleLevelTreeViewItemFactory : ILazyTreeViewItemFactory<DbParametricItemTreeViewConfig>
    {
    }

    public interface IRoomLevelTreeViewItemFactory : ILazyTreeViewItemFactory<DbParametricItemTreeViewConfig>
    {
    }

    public interface IRoomTreeViewItemFactory : ILazyTreeViewItemFactory<DbParametricItemTreeViewConfig>
    {
    }

    public interface IClassificationTreeViewItemFactory : ILazyTreeViewItemFactory<DbParametricItemTreeViewConfig>
    {
    }
}
