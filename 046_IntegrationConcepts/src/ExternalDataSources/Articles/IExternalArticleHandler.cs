/*
 * An external object handler for articles that can also list the external article groups.
 */
using System.Collections.Generic;
using Domain;

namespace Integration.Concepts.ExternalDataSources.Articles
{
    public interface IExternalArticleHandler : IExternalObjectHandler<Article, IExternalArticle>
    {
        IEnumerable<IExternalArticleLevel> GetArticleGroups();
    }
}
