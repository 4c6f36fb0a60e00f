/*
 * A read-only external item with a name that groups a set of external articles.
 */
using System.Collections.Generic;
using Integration.Concepts.Model;

namespace Integration.Concepts.ExternalDataSources.Articles
{
    public interface IExternalArticleLevel : IExternalItem, IReadOnlyExternalItem
    {
        string Name { get; }

        IEnumerable<IExternalArticle> Articles { get; }
    }
}
