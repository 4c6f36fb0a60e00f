/*
 * Builds a cache of matched articles from an article configuration and a database filter.
 */
using Infrastructure.ORM;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public interface IArticlesCacheBuilder<TExternalInstance, TExternalArticle> where TExternalInstance : class, IExternalItem
                                                                                where TExternalArticle : class, IExternalItem
    {
        /// <summary>
        /// Takes the configuration interface from Integration.Concepts.Configurations, not the
        /// same-named one in Addins.Classes.
        /// </summary>
        MatchedArticlesCache<TExternalInstance, TExternalArticle> Build(Integration.Concepts.Configurations.IAttributeConfigurationPersisted articleConfig, DbFilter articleDbFilter);
    }
}
