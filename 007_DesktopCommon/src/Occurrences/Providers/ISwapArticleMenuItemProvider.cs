using Desktop.Common.Toolbar.Controls;

namespace Desktop.Common.Occurrences.Providers
{
    /// <summary>
    /// The menu that swaps the article of the selected occurrences.
    /// </summary>
    public interface ISwapArticleMenuItemProvider : IMenuItemProvider
    {
    }
}
