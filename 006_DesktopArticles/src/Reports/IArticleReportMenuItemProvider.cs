namespace Desktop.Articles.Reports
{
    using Desktop.Common.Toolbar.Controls;

    /// <summary>
    /// The report menu of the articles perspective's import/export tab (bound to ArticleReportMenuItemProvider).
    /// </summary>
    public interface IArticleReportMenuItemProvider : IMenuItemProvider
    {
    }
}
