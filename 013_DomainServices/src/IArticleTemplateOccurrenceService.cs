/*
 * Room-template counterpart of the occurrence service. It counts template occurrences of articles,
 * lists the ids of articles that have them and loads them with their room.
 */
using System.Collections.Generic;

namespace Domain.Services
{
    public interface IArticleTemplateOccurrenceService
    {
        int GetRoomTemplateOccurrencesCountFor(IEnumerable<Article> articles);

        IEnumerable<int> GetArticleIdsWithOccurrencesInRoomTemplate(IEnumerable<Article> articles);

        IEnumerable<TemplateOccurrence> GetTemplateOccurrencesWithRoomFor(IEnumerable<Article> articles);
    }
}
