namespace Frontend.Controls.WPF.LazyTreeView
{
    /// <summary>
    /// Something added to a lazy tree item with Decorate; the item looks its decorators up by type.
    /// </summary>
    public interface ILazyTreeViewDecorator
    {
    }
}
