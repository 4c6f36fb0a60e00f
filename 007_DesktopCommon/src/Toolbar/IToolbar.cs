namespace Desktop.Common.Toolbar
{
    /// <summary>
    /// A perspective's toolbar (held nowhere; ToolbarViewModel&lt;T&gt; implements it): the main
    /// window tells it when its perspective's layout has been loaded.
    /// </summary>
    public interface IToolbar
    {
        void OnLoaded();
    }
}
