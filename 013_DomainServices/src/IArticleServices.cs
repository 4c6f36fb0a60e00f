/*
 * Contract for deleting articles and their room or template occurrences by article id, and for
 * copying articles.
 */
using System.Collections.Generic;

namespace Domain.Services
{
    public interface IArticleServices
    {
        bool DeleteArticles(IEnumerable<int> articleIds);
        bool DeleteRoomTemplateOccurrencesForArticles(IEnumerable<int> articleIds);
        bool DeleteRoomOccurrencesForArticles(IEnumerable<int> articleIds);

        /// <summary>
        /// The bulk copy returns ids, while the overload below copies from one article id to
        /// another and reports success.
        /// </summary>
        IEnumerable<int> Copy(IEnumerable<int> articleIds);
        bool Copy(int fromArticleId, int toArticleId);
    }
}
