namespace Desktop.Common.Events
{
    /// <summary>
    /// Published when the user's "show sub-articles" setting changed.
    /// </summary>
    public class ShowSubArticlesChangedEvent
    {
    }
}
