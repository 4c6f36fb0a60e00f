/*
 * Builds article list parameters for suggestions, from either an occurrence or a system.
 */
using Domain;
using Frontend.Controls.WPF.Lists;

namespace SYVARO.Components.Dialogs.SelectArticleAndSystem.Articles.SuggestionList
{
    public interface IArticleSuggestionsProvider
    {
        ItemListParameters<Article> GenerateParametersFor(Occurrence occurrence);

        
        ItemListParameters<Article> GenerateParametersFor(Domain.System system);
    }
}
