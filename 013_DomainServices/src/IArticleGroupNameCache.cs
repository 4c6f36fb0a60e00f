/*
 * Exposes the cached article group names as a sequence.
 */
using System.Collections.Generic;

namespace Domain.Services
{
    public interface IArticleGroupNameCache
    {
        IEnumerable<ArticleGroupName> GetCachedItems();
    }
}
