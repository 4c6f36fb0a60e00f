/*
 * Detaches child articles, either by removing all children from given parents or by removing given
 * children from their parents.
 */
using System.Collections.Generic;

namespace Domain.Services
{
    public interface IRemoveChildrenFromParentService
    {
        bool ContainsChildren(IEnumerable<Article> articles);
        bool RemoveChildren(IEnumerable<Article> articles);
        bool RemoveFromParent(IEnumerable<Article> childArticles);
    }
}
