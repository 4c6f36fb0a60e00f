/*
 * Produces room-based comparison rows from one of three inputs: linked pairs of external and
 * domain articles, unlinked external articles, or domain articles alone. Each method returns rows
 * typed as BaseRowViewModel of Room.
 */
using System.Collections.Generic;
using Domain;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources.Articles;
using SYVARO.ExternalSystems.OccurrenceComparison.Rows.RowImplementations;

namespace SYVARO.ExternalSystems.OccurrenceComparison.Rows
{
    public interface IOccurrenceMatchResultRowViewModelProvider
    {
        IEnumerable<BaseRowViewModel<Room>> GetRowViewModelsForLinkedItems(IEnumerable<ILinkedItem<IExternalArticle, Article>> selectedLinkedItems);
        IEnumerable<BaseRowViewModel<Room>> GetRowViewModelsForUnlinkedItems(IEnumerable<IExternalArticle> externalArticles);
        IEnumerable<BaseRowViewModel<Room>> GetRowViewModelsForArticles(IEnumerable<Article> articles);
    }
}
