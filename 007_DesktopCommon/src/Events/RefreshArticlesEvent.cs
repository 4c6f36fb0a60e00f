namespace Desktop.Common.Events
{
    /// <summary>
    /// Published when the article lists must be read again.
    /// </summary>
    public class RefreshArticlesEvent
    {
    }
}
