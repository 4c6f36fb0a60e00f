/*
 * Loads what article matching needs. It reads the article records from the database and the
 * article items present in the model, then wraps both in a cache tied to the article
 * configuration.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Article = Torvoza.Galtenix.Classes.Item.Article;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class ArticlesCacheBuilder : IArticlesCacheBuilder<RevitInstance, RevitArticle>
    {
        public MatchedArticlesCache<RevitInstance, RevitArticle> Build(AttributeConfiguration articleConfig, IModelItemsProvider<RevitArticle> articlesInModelProvider,
            ArticleBuilder articleDbBuilder, DbFilter articleDbFilter, IEnumerable<string> articleResponsibilities)
        {

            // Takes the builder's default definitions and adds the configuration's key definition,
            // so each record carries its key. Union drops duplicates, so a key that is already a
            // default is requested once.
            IList<DbAttributeDefinition> idefsArticles = articleDbBuilder.GetDefaultAttributeDefinitions().Union(new[] { articleConfig.GaltenixAttributeKeyDefinition }).ToList();
            // Runs the query right away with ToList, limited by the given responsibilities and
            // database filter.
            List<Article> articlesInGaltenix = new DbArticlesProvider(articleResponsibilities).GetItemsFromDb(idefsArticles, articleDbBuilder, articleDbFilter).ToList();
            IEnumerable<RevitArticle> revitArticlesInModel = articlesInModelProvider.GetModelItems();
            // The model items are still unmaterialized here; the cache constructor copies them
            // into a list.
            return new MatchedArticlesCache(articleConfig, revitArticlesInModel, articlesInGaltenix);
        }
    }
}
