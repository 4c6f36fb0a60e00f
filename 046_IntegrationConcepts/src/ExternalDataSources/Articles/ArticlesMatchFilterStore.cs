/*
 * Builds a database filter that selects Galtenix articles matching given external articles through
 * the article configuration's key element. The key's Galtenix definition is the filtered column,
 * and the distinct key values read from the external articles are the allowed values.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Integration.Concepts.ExternalDataSources.Articles
{
    public sealed class ArticlesMatchFilterStore
    {
        private readonly IIfcConfigurationProvider configurationProvider;

        public ArticlesMatchFilterStore(IIfcConfigurationProvider configurationProvider)
        {
            this.configurationProvider = configurationProvider;
        }

        public DbFilter GetMatchingGaltenixArticlesFilter(IEnumerable<IExternalArticle> externalArticles)
        {
            // Null or empty input throws, so the filter is never built with an empty value set.
            externalArticles.ThrowIfNullOrEmpty(nameof(externalArticles));
            var articleList = externalArticles.AsList();
            var key = this.configurationProvider.GetArticleConfiguration().Configuration.KeyAttributeDefinition;
            // For example, three articles with key values A, B, A give a filter on the key column
            // with the values A and B.
            return DbFilter.In(key.GaltenixAttributeDefinition as DbAttributeDefinition, 
                articleList.Select(e => e.GetElementValue(key.ExternalAttributeDefinition).Value).Distinct());
        }
    }
}
