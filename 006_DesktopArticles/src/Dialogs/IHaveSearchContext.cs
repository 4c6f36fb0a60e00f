namespace Desktop.Articles.Dialogs
{
    /// <summary>
    /// A search pane that can tell the tree node (item level) its current search or selection is
    /// in; the select-item dialog creates new items there.
    /// </summary>
    public interface IHaveSearchContext<out TTree>
    {
        TTree SearchContext { get; }
    }
}
