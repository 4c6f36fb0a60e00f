using Frontend.WPF.View;

namespace Desktop.Common.Navigation
{
    /// <summary>
    /// A part of a perspective's navigation filters pane (the search box, the filter groups, the
    /// navigation tabs): the pane shows each part's view, in the order its provider gives.
    /// </summary>
    public interface ISupportConditionalFilters
    {
        IView View { get; }
    }
}
