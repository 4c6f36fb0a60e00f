/*
 * Asks whether the given articles may be moved into an article level.
 */
using System.Collections.Generic;

namespace Domain
{
    public interface IArticleLevelServices
    {
        bool CanMoveItems(IEnumerable<Article> items, ArticleLevel itemGroup);
    }
}
