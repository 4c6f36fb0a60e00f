using Integration.Concepts.Model;
namespace Torvoza.Galtenix.Addins.Classes
{
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Classes.Item;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Abstract class providing cached matching of instances to the article in Galtenix. 
    /// The subclass relates to types and makes the matching independent of instances and 
    /// occurrences (pass them in the matching workflow instead)
    /// </summary>
    public abstract class MatchedArticlesCache<TExternalInstance, TExternalArticle>
        where TExternalInstance : class, IExternalItem
        where TExternalArticle : class, IExternalItem
    {
        private IList<Article> articlesInGaltenix;

        /// <summary>
        /// Match instances and occurrences firstly by article then by the other parameter defined in matchAttributes.
        /// </summary>
        /// <param name="instancesConfig">configurations for matching</param>
        /// <param name="instances">instances taken from external services</param>
        /// <param name="occurrences">occurrences taken from Galtenix</param>
        public abstract MatchedInstancesByArticleContainer<TExternalInstance, TExternalArticle> MatchInstances(AttributeConfiguration instancesConfig, IEnumerable<TExternalInstance> instances, IEnumerable<RoomArticleOccurrence> occurrences);

        public abstract MatchedArticlesCache<TExternalInstance, TExternalArticle> Rebuild(AttributeConfiguration newArticleConfig, IModelItemsProvider<TExternalArticle> modelArticlesProvider);

        protected MatchedArticlesCache(
            AttributeConfiguration articleConfiguration,
            IEnumerable<Article> articlesInGaltenix)
        {
            // Kept as a list so it can be replaced wholesale by a rebuild and enumerated
            // repeatedly.
            this.articlesInGaltenix = articlesInGaltenix as IList<Article> ?? articlesInGaltenix.ToList();
            this.ArticleConfiguration = articleConfiguration;
        }

        protected IEnumerable<Article> ArticlesInGaltenix
        {
            get
            {
                return articlesInGaltenix;
            }
        }
        protected AttributeConfiguration ArticleConfiguration
        {
            get;
            private set;
        }

        /// <summary>
        /// The base version only swaps the configuration; subclasses may override it to refresh
        /// derived data.
        /// </summary>
        public virtual MatchedArticlesCache<TExternalInstance, TExternalArticle> Rebuild(AttributeConfiguration newArticleConfig)
        {
            this.ArticleConfiguration = newArticleConfig;
            return this;
        }

        public MatchedArticlesCache<TExternalInstance, TExternalArticle> Rebuild(
            AttributeConfiguration newArticleConfig, 
            ArticleBuilder articleDbBuilder, 
            DbFilter articleDbFilter,
            IEnumerable<string> articleResponsibilities)
        {
            // The key attribute of the new configuration is added to the defaults so fetched
            // articles carry the value used for matching; Union drops it if already present.
            var selectParams = articleDbBuilder.GetDefaultAttributeDefinitions().Union(new[] { newArticleConfig.GaltenixAttributeKeyDefinition }).ToList();

            // The article list is reloaded from the database before the configuration changes, so
            // the virtual Rebuild sees the new articles.
            this.articlesInGaltenix = new DbArticlesProvider(articleResponsibilities).GetItemsFromDb(selectParams, articleDbBuilder, articleDbFilter).ToList();

            return Rebuild(newArticleConfig);
        }
    }
}
