/*
 * Returns external occurrences grouped by type for one external article or for one external room.
 * Unlike the occurrence handler, it has no overload for several articles.
 */
using System.Collections.Generic;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.Rooms;

namespace Integration.Concepts.ExternalDataSources.Occurrences
{
    public interface IExternalOccurrenceProvider
    {
        IEnumerable<IInstanceGroupedForType> GetOccurrences(IExternalArticle externalArticle);

        IEnumerable<IInstanceGroupedForType> GetOccurrences(IExternalRoom externalRoom);
    }
}
