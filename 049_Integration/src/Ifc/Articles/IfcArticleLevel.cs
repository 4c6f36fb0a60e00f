/*
 * Represents one article group over a set of IFC elements or type products. The base class
 * receives a list copy of the set. Articles wraps each member as its own single-object IfcArticle,
 * and it does so lazily on every enumeration. The group builder sets Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ifc.Base.IfcClasses;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.Model;
using Integration.Ifc.Model;

namespace Integration.Ifc.Articles
{
    [CLSCompliant(false)]
    public class IfcArticleLevel : ManyIfcExternalObjects, IExternalArticleLevel
    {
        public IfcArticleLevel(IEnumerable<IfcElement> articles) : base(articles.ToList())
        {
            Articles = articles.Select(a => new IfcArticle(a));
        }

        public IfcArticleLevel(IEnumerable<IfcTypeProduct> articles) : base(articles.ToList())
        {
            Articles = articles.Select(a => new IfcArticle(a));
        }

        public IEnumerable<IExternalArticle> Articles { get; }

        public string Name { get; set; }
    }
}
