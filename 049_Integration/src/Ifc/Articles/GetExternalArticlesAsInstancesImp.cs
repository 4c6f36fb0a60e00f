/*
 * Builds articles from IFC product instances: products whose key, computed by the supplied
 * function, is the same become one article. Article groups come from the model factory over all
 * loaded products.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts.ExternalDataSources.ArticleLevels;
using Integration.IFC.EDM;
using Integration.IFC.Model;
using Torvoza.Edm.IfcClasses;

namespace Integration.IFC.Articles
{
    public class GetExternalArticlesAsInstancesImp : ICanGetSingleAndGroupedExternalArticles
    {
        private readonly System.Func<IfcProduct, string> getKeyImp;
        private readonly ICanGetIfcObject<IfcProduct> loader;

        public GetExternalArticlesAsInstancesImp(ICanGetIfcObject<IfcProduct> loader, System.Func<IfcProduct, string> getKeyImp)
        {
            this.loader = loader;
            this.getKeyImp = getKeyImp;
        }

        public IEnumerable<IExternalArticleLevel> GetArticleGroups(Model.IIfcModelFactory ifcModelFactory)
        {
            return ifcModelFactory.CreateArticleGroups(loader.GetFromStore());
        }

        public IEnumerable<Concepts.ExternalDataSources.Articles.IExternalArticle> GetExternalItems()
        {
            var sources = loader.GetFromStore();
            // GroupBy keeps the order in which each key is first seen. For example, products A, B
            // and C with keys "x", "y" and "x" give two articles, [A, C] and [B]. The grouping
            // runs only when the result is enumerated.
            var grouped = sources.Select(o => new { Key = getKeyImp.Invoke(o), Object = o }).GroupBy(x => x.Key, x => x.Object);
            var roots = grouped.Select(Encapsulate);
            return roots;
        }

        private static IfcArticleFromInstances Encapsulate(IEnumerable<IfcProduct> objects)
        {
            // The group is turned into a list once before it is wrapped.
            objects = objects.ToList();
            return new IfcArticleFromInstances(objects);
        }
    }
}
