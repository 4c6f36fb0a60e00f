namespace Frontend.Controls.WPF.TreeView
{
    /// <summary>
    /// The view of a view-model-first tree view widget; it has no members, all behaviour is in the
    /// view model bound to it.
    /// </summary>
    public interface IViewFirstTreeViewWidgetView
    {
    }
}
