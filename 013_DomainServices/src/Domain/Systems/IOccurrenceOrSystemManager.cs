/*
 * Contract for wrapping Systems or Occurrences as OccurrenceOrSystem values, listing children, and
 * querying occurrences by article, article level, classification entry or whole project. Four of
 * the five list queries have a matching count method that takes the same arguments minus paging.
 * Condition and search filters are set and cleared through separate calls instead of being passed
 * to each query.
 */
using System.Collections.Generic;

using Infrastructure.ORM;

namespace Domain.Systems
{
    public interface IOccurrenceOrSystemManager
    {
        OccurrenceOrSystem Create(System system);
        OccurrenceOrSystem Create(Occurrence occ);

        IEnumerable<OccurrenceOrSystem> GetChildren(OccurrenceOrSystem parent);

        IEnumerable<OccurrenceOrSystem> GetOccurrencesForArticleAndArticleLevel(IEnumerable<Article> articles, ArticleLevel articleLevel, int limit = 0);
        int GetOccurrencesForArticleAndArticleLevelCount(IEnumerable<Article> articles, ArticleLevel articleLevel);

        IEnumerable<OccurrenceOrSystem> GetOccurrencesForArticleAndClassificationEntry(IEnumerable<Article> articles, ClassificationEntry classificationEntry, int limit = 0);
        int GetOccurrencesForArticleAndClassificationEntryCount(IEnumerable<Article> articles, ClassificationEntry classificationEntry);

        IEnumerable<OccurrenceOrSystem> GetOccurrencesForArticleLevel(ArticleLevel articleLevel, int limit = 0, int offset = 0);
        int GetOccurrencesCountForArticleLevel(ArticleLevel articleLevel);

        IEnumerable<OccurrenceOrSystem> GetOccurrencesInProject(int limit = 0, int offset = 0);
        int GetOccurrenceCountInProject();

        IEnumerable<OccurrenceOrSystem> GetOccurrencesForClassificationEntry(ClassificationEntry entry, int limit = 0);

        int GetSystemAndOccurrenceCount(ClassificationEntry classificationEntry);

        void SetConditionFilter(DbFilter conditionFilter);
        void ClearConditionFilter();

        /// <summary>
        /// global:: is required because System here names a domain type, as in Create(System), so
        /// plain System.Type would not resolve to the framework type.
        /// </summary>
        void SetSearchFilter(DbFilter searchFilter, global::System.Type appliccableTo);
        void ClearSearchFilter();
    }
}
