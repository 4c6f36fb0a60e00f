/*
 * An occurrence handler that can also return external occurrences grouped by type, looked up for
 * one external article, for several external articles or for one external room.
 */
using System.Collections.Generic;
using Domain;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.Rooms;

namespace Integration.Concepts.ExternalDataSources.Occurrences
{
    public interface IExternalOccurrenceHandler : IExternalObjectHandler<Occurrence, IExternalOccurrence>
    {
        IEnumerable<IInstanceGroupedForType> GetExternalOccurrencesFor(IExternalArticle externalArticle);

        IEnumerable<IInstanceGroupedForType> GetExternalOccurrencesFor(IEnumerable<IExternalArticle> externalArticles);

        IEnumerable<IInstanceGroupedForType> GetExternalOccurrencesFor(IExternalRoom externalRoom);
    }
}
