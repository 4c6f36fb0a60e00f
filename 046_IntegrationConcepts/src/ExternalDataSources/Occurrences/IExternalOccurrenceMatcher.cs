/*
 * Produces occurrence match results starting from either linked articles or linked rooms; each
 * overload is given a set of article attribute definitions.
 */
using System.Collections.Generic;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes;
using Integration.Concepts.ExternalDataSources.Rooms;

namespace Integration.Concepts.ExternalDataSources.Occurrences
{
    public interface IExternalOccurrenceMatcher
    {
        IEnumerable<IOccurrenceMatchResult> GetMatchedOccurrences(IEnumerable<ILinkedItem<IExternalArticle, Article>> linkedArticles,IEnumerable<IAttributeDefinition> articleAttributeDefinitions);

        /// <summary>
        /// The room overload also takes article attribute definitions, not room attribute
        /// definitions.
        /// </summary>
        IEnumerable<IOccurrenceMatchResult> GetMatchedOccurrences(IEnumerable<ILinkedItem<IExternalRoom, Room>> linkedRooms, IEnumerable<IAttributeDefinition> articleAttributeDefinitions);
    }
}
