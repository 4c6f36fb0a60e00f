/*
 * Serves article group names straight from the current project's shared cache; it keeps no storage
 * of its own.
 */
using System.Collections.Generic;
using Domain;
using Domain.Services;

namespace Torvoza.Galtenix.Classes.Caches
{
    public class ArticleGroupNameCache : IArticleGroupNameCache
    {
        public IEnumerable<ArticleGroupName> GetCachedItems()
        {
            return ProjectBase.CurrentInstance.Cache.Items<ArticleGroupName>();
        }
    }
}
