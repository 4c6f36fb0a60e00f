namespace AddIns.Frontend.WPF.Panel
{
    /// <summary>
    /// Published when the content pane must be built again for the current selection, e.g. after
    /// an attribute configuration changed; the host's selection handler subscribes to it.
    /// </summary>
    public class ForceRefreshContentPaneEvent
    {
    }
}
