/*
 * Turns IFC object definitions into an article level: the base class gets a materialised list of
 * them, and each one is also wrapped as its own IfcArticle.
 */
using IExternalArticleLevel = Integration.Concepts.ExternalDataSources.ArticleLevels.IExternalArticleLevel;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.ArticleLevels;
using Torvoza.Edm.IfcClasses;
using System.Collections.Generic;
using System.Linq;

namespace Integration.IFC.Model
{
    public class IfcArticleLevel : ManyIfcExternalObjects, IExternalArticleLevel
    {
        public IfcArticleLevel(IEnumerable<IfcObjectDefinition> articles)
            : base(articles.ToList())
        {
            // Select is lazy, so new IfcArticle wrappers are created, and the source sequence is
            // enumerated again, every time Articles is enumerated.
            this.Articles = articles.Select(a => new IfcArticle(a));
        }

        public IEnumerable<IExternalArticle> Articles { get; private set; }

        public string Name { get; set; }
    }
}
