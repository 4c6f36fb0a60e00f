/*
 * Contract for a strategy that reads articles and article groups from an IFC model; each call
 * receives the group builder.
 */
using System;
using System.Collections.Generic;
using Integration.Concepts.ExternalDataSources.Articles;

namespace Integration.Ifc.Articles
{
    [CLSCompliant(false)]
    public interface IGetIfcArticles
    {
        IEnumerable<IExternalArticle> GetExternalItems();
        IEnumerable<IExternalArticleLevel> GetArticleGroups(IfcCreateArticleGroups ifcModelFactory);
    }
}
