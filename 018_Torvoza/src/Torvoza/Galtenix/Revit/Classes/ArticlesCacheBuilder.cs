/*
 * Builds the cache that pairs Galtenix database articles with the articles found in the Revit
 * model. The query uses the builder's default attribute definitions plus the configuration's
 * Galtenix key definition. Database articles are read with the given filter and responsibilities,
 * then the model articles are read. Both lists go into a new MatchedArticlesCache.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class ArticlesCacheBuilder : IArticlesCacheBuilder<RevitInstance, RevitArticle>
    {
        public MatchedArticlesCache<RevitInstance, RevitArticle> Build(IAttributeConfigurationPersisted articleConfig,
            IModelItemsProvider<RevitArticle> articlesInModelProvider, ArticleBuilder articleDbBuilder,
            DbFilter articleDbFilter, IEnumerable<string> articleResponsibilities)
        {
            var defaultArticleDefinitionsFromDbItemBuilder = articleDbBuilder.GetDefaultAttributeDefinitions().ToList();
            var articleConfigDefinition = articleConfig.GaltenixAttributeKeyDefinition;
            // Union drops duplicates under the definitions' default equality, so the key
            // definition is queried once even when it is already among the defaults.
            var articleGaltenixDefinitionsForQuery = defaultArticleDefinitionsFromDbItemBuilder.Union(new[] { articleConfigDefinition }).ToList();
            // ToList runs the database query here, once, before the model is read.
            var articlesInGaltenix = new DbArticlesProvider(articleResponsibilities).GetItemsFromDb(articleGaltenixDefinitionsForQuery, articleDbBuilder, articleDbFilter).ToList();

            var articlesInModel = articlesInModelProvider.GetModelItems();
            MatchedArticlesCache<RevitInstance, RevitArticle> newCache = new MatchedArticlesCache(articleConfig, articlesInModel, articlesInGaltenix);
            return newCache;
        }
    }
}
