/*
 * Builds articles from IFC type products, wrapping each type object as its own article. The model
 * factory builds the article groups from the same loaded objects.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts.ExternalDataSources.ArticleLevels;
using Integration.IFC.EDM;
using Integration.IFC.Model;
using Torvoza.Edm.IfcClasses;

namespace Integration.IFC.Articles
{
    public class GetExternalArticlesAsTypesImp : ICanGetSingleAndGroupedExternalArticles
    {
        private readonly ICanGetIfcObject<IfcTypeProduct> loader;

        public GetExternalArticlesAsTypesImp(ICanGetIfcObject<IfcTypeProduct> loader)
        {
            this.loader = loader;
        }

        public IEnumerable<Concepts.ExternalDataSources.Articles.IExternalArticle> GetExternalItems()
        {
            var sources = loader.GetFromStore();
            // The projection is lazy: wrapping happens as the caller enumerates, once for each
            // type product, with no grouping.
            var roots = sources.Select(Encapsulate);
            return roots;
        }

        public IEnumerable<IExternalArticleLevel> GetArticleGroups(IIfcModelFactory ifcModelFactory)
        {
            // This calls GetFromStore again instead of reusing the items from GetExternalItems.
            return ifcModelFactory.CreateArticleGroups(loader.GetFromStore());
        }

        private static IfcArticle Encapsulate(IfcObjectDefinition source)
        {
            return new IfcArticle(source);
        }
    }
}
