/*
 * Builds occurrence match results from either side: from a planned article and its external
 * article given the room matches, or from a planned room and its external room given the article
 * matches. Both overloads also take the planned occurrences and the external occurrences grouped
 * by type.
 */
using System.Collections.Generic;
using Domain;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes;
using Integration.Concepts.ExternalDataSources.Rooms;

namespace Integration.Concepts.ExternalDataSources.MatchResult
{
    internal interface IOccurrenceMatchFactory
    {
        IEnumerable<IOccurrenceMatchResult> CreateOccurrenceMatches(Article plannedArticle, IExternalArticle externalArticle, SyncMatchResult<IExternalRoom, Room> roomMatchResult, IEnumerable<Occurrence> plannedOccurrencesAs, IEnumerable<IInstanceGroupedForType> externalOccurrenceGroupedByTypeAs);

        IEnumerable<IOccurrenceMatchResult> CreateOccurrenceMatches(Room plannedRoom, IExternalRoom externalRoom, SyncMatchResult<IExternalArticle, Article> articleMatchResult, IEnumerable<Occurrence> plannedOccurrencesAs, IEnumerable<IInstanceGroupedForType> externalOccurrenceGroupedByTypeAs);
    }
}
