using Frontend.WPF.View;

namespace Galtenix.Client.Shell.Perspectives
{
    /// <summary>
    /// The view of one perspective's pane area and views menu; PanesViewModel closes with it.
    /// </summary>
    internal interface IPaneAndToolbarView : IClosableView
    {
    }

    /// <summary>
    /// Asks the active perspective to save its current pane layout (views menu).
    /// </summary>
    internal sealed class SaveCurrentLayoutEvent
    {
    }
}
