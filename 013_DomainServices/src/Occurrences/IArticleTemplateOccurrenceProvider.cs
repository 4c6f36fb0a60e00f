/*
 * The same kind of queries for template occurrences in room templates: counts, ids of articles
 * that have them, and the occurrences themselves.
 */
using System.Collections.Generic;
using Domain;

namespace Domain.Services.Occurrences
{
    public interface IArticleTemplateOccurrenceProvider
    {
        int GetRoomTemplateOccurrencesCountFor(IEnumerable<Article> articles);
        IEnumerable<int> GetArticleIdsWithOccurrencesInRoomTemplate(IEnumerable<Article> articles);

        IEnumerable<TemplateOccurrence> GetTemplateOccurrencesWithRoomFor(IEnumerable<Article> articles);
    }
}
