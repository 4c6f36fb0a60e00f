/*
 * Queries the occurrences of a set of articles: counts overall, counts rooted in a system or
 * member of one, ids of articles with occurrences in rooms, and the occurrences that have rooms.
 * It can also split the occurrences of one occurrence id.
 */
using System.Collections.Generic;
using Domain;

namespace Domain.Services.Occurrences
{
	public interface IArticleOccurrenceProvider
	{
		int GetOccurrencesCountFor(IEnumerable<Article> articles);

        IEnumerable<int> GetArticleIdsWithOccurrencesInRoom(IEnumerable<Article> articles);

        int GetOccurrencesRootInSystemCountFor(IEnumerable<Article> articles);

        int GetOccurrencesMemberOfSystemCountFor(IEnumerable<Article> articles);

        IEnumerable<Occurrence> GetOccurrencesWithRoomFor(IEnumerable<Article> articles);

	    void SplitArticleOccurrences(int occurrenceId);
    }
}
