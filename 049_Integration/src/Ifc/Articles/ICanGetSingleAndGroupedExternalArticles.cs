/*
 * Contract for loading IFC articles one by one and as grouped article levels.
 */
using System.Collections.Generic;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.IFC.Model;

namespace Integration.IFC.Articles
{
    public interface ICanGetSingleAndGroupedExternalArticles
    {
        IEnumerable<IExternalArticle> GetExternalItems();
        /// <summary>
        /// The given model factory builds the groups.
        /// </summary>
        IEnumerable<Concepts.ExternalDataSources.ArticleLevels.IExternalArticleLevel> GetArticleGroups(IIfcModelFactory ifcModelFactory);
    }
}
