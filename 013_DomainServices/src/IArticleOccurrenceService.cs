/*
 * Contract for counting and loading occurrences by project, articles or rooms, and for splitting
 * occurrences and reading their GUIDs.
 */
using System.Collections.Generic;
using Infrastructure.ORM;

namespace Domain.Services
{
    public interface IArticleOccurrenceService
    {
        int GetOccurrencesCountFor(IProject project, IEnumerable<Article> articles);

        /// <summary>
        /// Returns article ids rather than articles.
        /// </summary>
        IEnumerable<int> GetArticleIdsWithOccurrencesInRoom(IProject project, IEnumerable<Article> articles);

        /// <summary>
        /// The root-in-system counts take a project, while the member-of-system counts below take
        /// only articles or rooms.
        /// </summary>
        int GetOccurrencesRootInSystemCountFor(IProject project, IEnumerable<Article> articles);

        int GetOccurrencesRootInSystemCountFor(IProject project, IEnumerable<Room> rooms);

        int GetOccurrencesMemberOfSystemCountFor(IEnumerable<Article> articles);

        int GetOccurrencesMemberOfSystemCountFor(IEnumerable<Room> rooms);

        /// <summary>
        /// The attribute definitions are passed along with the project and articles for the query.
        /// </summary>
        IEnumerable<Occurrence> GetOccurrencesWithRoomFor(IProject project, IEnumerable<Article> articles, IEnumerable<IAttributeDefinition> attributeDefinitions);

        /// <summary>
        /// Takes a single occurrence id and reports success as a bool.
        /// </summary>
        bool SplitArticleOccurrences(int occurrenceId);

        IEnumerable<Occurrence> GetOccurrencesFor(IProject project, IEnumerable<Room> rooms, IEnumerable<IAttributeDefinition> roomAttributes);

        IEnumerable<Occurrence> GetOccurrencesWithArticleFor(IProject project, IEnumerable<Room> rooms, IEnumerable<IAttributeDefinition> articleAttributeDefinitions);

        /// <summary>
        /// Maps a selection of occurrences to GUID strings.
        /// </summary>
        IEnumerable<string> GetGuidsForOccurrences(IEnumerable<Occurrence> selection);
    }
}
