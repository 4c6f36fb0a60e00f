/*
 * Exposes the chosen articles as a read-only observable collection.
 */
using System.Collections.ObjectModel;
using Domain;

namespace SYVARO.Components.Dialogs.SelectArticleAndSystem.Articles
{
    public interface IArticleChooser
    {
        ReadOnlyObservableCollection<Article> SelectedArticles { get; }
    }
}
