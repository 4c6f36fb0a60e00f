using Frontend.WPF.View;

namespace SYVARO.Toolbar.Views
{
    /// <summary>
    /// The perspective switcher's view, as its presenter sees it.
    /// </summary>
    public interface IPerspectivesView : IView
    {
    }
}
