/*
 * Article sync handler for IFC data that builds its store from a configuration and caches the
 * loaded articles and article groups. Create is the entry point. It takes the configuration, makes
 * a SyncManager with an empty second argument, and gets a type-based or instance-based store from
 * GetExternalArticlesImplementation. Each cache fills on its first read and is kept until
 * OnDataSourceChanged clears it.
 */
using IExternalArticleLevel = Integration.Concepts.ExternalDataSources.ArticleLevels.IExternalArticleLevel;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.ArticleLevels;
using Integration.IFC.Articles.Configuration;
using Integration.IFC.EDM;
using Integration.IFC.Model;
using Torvoza.Edm;
using IHaveArticleConfiguration = Integration.Concepts.ExternalDataSources.Articles.IHaveArticleConfiguration;

namespace Integration.IFC.Articles
{
    public class EdmIfcArticleHandler : EdmIfcObjectHandler<Article, IExternalArticle>
    {
        private readonly ICanGetSingleAndGroupedExternalArticles externalArticlesStore;
        private IList<IExternalArticle> cachedResultItems;
        private IList<IExternalArticleLevel> cachedResultGroups;

        /// <summary>
        /// The constructor is protected, so instances come from Create or from subclasses.
        /// </summary>
        protected EdmIfcArticleHandler(IAttributeConfiguration configuration, Concepts.SyncManager<IExternalArticle, Article> syncManager, ICanGetSingleAndGroupedExternalArticles externalArticlesStore) : base(configuration, syncManager, true)
        {
            this.externalArticlesStore = externalArticlesStore;
        }

        public static EdmIfcArticleHandler Create(IHaveArticleConfiguration ifcConfig, System.Func<IIfcObjectStore> getStore)
        {
            var conf = ifcConfig.Configuration;
            var syncManager = new Concepts.SyncManager<IExternalArticle, Article>(conf, "");
            var ifcArticlesStore = GetExternalArticlesImplementation.Create(getStore, ifcConfig);
            return new EdmIfcArticleHandler(conf, syncManager, ifcArticlesStore);
        }

        public override IEnumerable<IExternalArticle> GetExternalItems()
        {
            // The store's result is turned into a list once, so later calls return that same list
            // without reading the store again.
            cachedResultItems = cachedResultItems ?? externalArticlesStore.GetExternalItems().ToList();
            return cachedResultItems;
        }

        public IEnumerable<IExternalArticleLevel> GetArticleGroups(Model.IIfcModelFactory ifcModelFactory)
        {
            // While the cache is set, the factory passed to later calls is ignored; only the
            // factory from the first call builds the groups.
            cachedResultGroups = cachedResultGroups ?? externalArticlesStore.GetArticleGroups(ifcModelFactory).ToList();
            return cachedResultGroups;
        }

        /// <summary>
        /// Setting both caches to null makes the next GetExternalItems and GetArticleGroups calls
        /// query the store again.
        /// </summary>
        public override void OnDataSourceChanged()
        {
            cachedResultItems = null;
            cachedResultGroups = null;
        }
    }
}
