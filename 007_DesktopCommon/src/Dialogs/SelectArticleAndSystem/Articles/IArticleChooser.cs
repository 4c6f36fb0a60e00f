namespace Desktop.Common.Dialogs.SelectArticleAndSystem.Articles
{
    using System.Collections.ObjectModel;
    using Domain;

    /// <summary>
    /// Represents <see cref="Article"/> picker of <see cref="SelectArticleWindow"/>.
    /// </summary>
    public interface IArticleChooser
    {
        /// <summary>
        /// The articles the user has chosen, exposed read-only to the dialog.
        /// </summary>
        ReadOnlyObservableCollection<Article> SelectedArticles { get; }
    }
}
