/*
 * Combines the IExternalArticleLevel from the Articles namespace with external item contracts,
 * adding a name and the level's external articles.
 */
using System.Collections.Generic;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.Model;

namespace Integration.Concepts.ExternalDataSources.ArticleLevels
{
    public interface IExternalArticleLevel : Articles.IExternalArticleLevel, IExternalItem, IReadOnlyExternalItem
    {
        IEnumerable<IExternalArticle> Articles { get; }
        string Name { get; }
    }
}
