namespace Desktop.Common.Dialogs.SelectArticleAndSystem.Articles.SuggestionList
{
    using Domain;

    using Frontend.Controls.WPF.Lists;

    /// <summary>
    /// Supplies the article list shown when adding an article to a system or to an occurrence.
    /// </summary>
    public interface IArticleSuggestionsProvider
    {
        /// <summary>
        /// Gets parameters of <see cref="Article"/> list.
        /// </summary>
        /// <param name="system"><see cref="System"/> to generate <see cref="Article"/> suggestions for.</param>
        /// <returns>Parameters of the list.</returns>
        ItemListParameters<Article> GenerateParametersFor(System system);

        /// <summary>
        /// Gets parameters of <see cref="Article"/> list.
        /// </summary>
        /// <param name="occurrence"><see cref="Occurrence"/> to generate <see cref="Article"/> suggestions for.</param>
        /// <returns>Parameters of the list.</returns>
        ItemListParameters<Article> GenerateParametersFor(Occurrence occurrence);
    }
}
