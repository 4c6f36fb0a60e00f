/*
 * Abstract base that holds the database articles and the article attribute configuration for
 * subclasses. Subclasses implement MatchInstances to produce a MatchedInstancesByArticleContainer
 * from the given instances and occurrences.
 */
namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    using System.Collections.Generic;
    using System.Linq;
    using AddIns;
    using Domain;
    using IAttributeConfigurationExtended = Integration.Concepts.IAttributeConfigurationExtended;

    public abstract class MatchedArticlesCache<TExternalInstance, TExternalArticle>
        where TExternalInstance : class, Integration.Concepts.Model.IExternalItem
        where TExternalArticle : class, Integration.Concepts.Model.IExternalItem
    {
        private readonly IList<Article> articlesInGaltenix;

        public abstract MatchedInstancesByArticleContainer<TExternalInstance, TExternalArticle> MatchInstances(
            IAttributeConfigurationExtended instancesConfig,
            IEnumerable<TExternalInstance> instances,
            IEnumerable<AddIns.IAmPlannedOccurrence> occurrences);

        protected MatchedArticlesCache(IAttributeConfigurationExtended articleConfiguration, IEnumerable<Article> articlesInGaltenix)
        {
            // A sequence that is already a list is kept by reference; otherwise it is copied once
            // so subclasses can enumerate it repeatedly.
            this.articlesInGaltenix = articlesInGaltenix as IList<Article> ?? articlesInGaltenix.ToList();
            this.ArticleConfiguration = articleConfiguration;
        }

        protected IEnumerable<Article> ArticlesInGaltenix
        {
            get { return articlesInGaltenix; }
        }

        /// <summary>
        /// Set only in the constructor; subclasses can read it but not replace it.
        /// </summary>
        protected IAttributeConfigurationExtended ArticleConfiguration { get; private set; }
    }
}
