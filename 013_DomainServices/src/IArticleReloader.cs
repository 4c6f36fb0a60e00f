/*
 * Contract for reloading a list of articles together with the attributes needed by the given
 * occurrence attribute ids.
 */
using System.Collections.Generic;

namespace Domain.Services
{
    public interface IArticleReloader
    {
        void ReloadArticlesWithAttributesRequiredByGivenOccurrenceAttributes(IList<Article> articles, IEnumerable<string> occurrenceAttributeIds);
    }
}
