/*
 * Builds four window-cache trees from SQL, each on first request: system, article, occurrence and
 * rds. Each tree is gated by the user's rights. A tree gets a root WindowCache with a localized
 * title and is filled by DynamicCacheBuilder with a settings object for its kind. Its children are
 * then sorted, and a Lazy keeps it for the provider's lifetime. A user without the rights for a
 * tree gets null for it.
 */
using Desktop.Common.Constants;
using Domain;
using Domain.DynGui;
using Infrastructure.Data;
using Torvoza.Galtenix.Language;

namespace Desktop.Common.Log.LogEntryList
{
    using System;

    public class DynWindowCacheProvider : IDynWindowCacheProvider
    {
        private readonly IUserPermission user;

        private readonly ISqlExecuter executer;

        /// <summary>
        /// Each Lazy runs its factory at most once, on the first Value read. In the default
        /// thread-safety mode, concurrent first reads share one build. A null result or a thrown
        /// exception is cached as well, so a denied user never triggers the query later.
        /// </summary>
        private readonly Lazy<WindowCache> systemDynGuiCache;

        private readonly Lazy<WindowCache> articleDynGuiCache;

        private readonly Lazy<WindowCache> occurrenceDynGuiCache;

        private readonly Lazy<WindowCache> rdsDynGuiCache;

        public DynWindowCacheProvider(IUserPermission user, ISqlExecuter executer)
        {
            this.user = user;
            this.executer = executer;

            systemDynGuiCache = new Lazy<WindowCache>(
                () =>
                    {
                        // The tree is built only when SystemRights is below UserRights.Lvl4 or the
                        // user is an admin; otherwise the factory yields null, and the property
                        // stays null for this provider.
                        if (this.user.SystemRights < UserRights.Lvl4 || this.user.IsAdmin)
                        {
                            var rootWindowCache = new WindowCache(Language.GetLang("LANG_SYSTEMS"), true);
                            // Build's return value replaces the root passed in, so the tree that
                            // is sorted and cached is whatever Build returns.
                            rootWindowCache = new DynamicCacheBuilder().Build(
                                rootWindowCache,
                                this.executer,
                                new SystemCacheSettings());
                            rootWindowCache.SortChildren();
                            return rootWindowCache;
                        }

                        return null;
                    });

            articleDynGuiCache = new Lazy<WindowCache>(
                () =>
                    {
                        // Articles and occurrences share one gate where either right below 4 is
                        // enough. For example, EquipmentRights 5 with TenderRights 2 still builds
                        // the tree.
                        if (this.user.EquipmentRights < 4 || this.user.TenderRights < 4
                            || this.user.IsAdmin)
                        {
                            var rootWindowCache = new WindowCache(Language.GetLang("LANG_ARTICLE"), true);

                            rootWindowCache = new DynamicCacheBuilder().Build(
                                rootWindowCache,
                                this.executer,
                                new ArticleTypeCacheSettings());
                            rootWindowCache.SortChildren();
                            return rootWindowCache;
                        }

                        return null;
                    });

            occurrenceDynGuiCache = new Lazy<WindowCache>(
                () =>
                    {
                        if (this.user.EquipmentRights < 4 || this.user.TenderRights < 4
                            || this.user.IsAdmin)
                        {
                            var rootWindowCache = new WindowCache(Language.GetLang("LANG_ARTICLE_OCCURRENCE"), true);

                            rootWindowCache = new DynamicCacheBuilder().Build(
                                rootWindowCache,
                                this.executer,
                                new ArticleInstanceCacheSettings());
                            rootWindowCache.SortChildren();
                            return rootWindowCache;
                        }

                        return null;
                    });

            rdsDynGuiCache = new Lazy<WindowCache>(
                () =>
                    {
                        // The rds tree depends on RoomRights alone, or admin status.
                        if (this.user.RoomRights < 4 || this.user.IsAdmin)
                        {
                            var rootWindowCache = new WindowCache(Language.GetLang("LANG_RFP"), true);
                            rootWindowCache = new DynamicCacheBuilder().Build(
                                rootWindowCache,
                                this.executer,
                                new RDSCacheSettings());
                            rootWindowCache.SortChildren();
                            return rootWindowCache;
                        }

                        return null;
                    });
        }

        /// <summary>
        /// The first read of any of these properties may run a SQL build, and callers must handle
        /// null when the user's rights exclude that tree.
        /// </summary>
        public WindowCache SystemDynGuiCache
        {
            get
            {
                return systemDynGuiCache.Value;
            }
        }

        public WindowCache ArticleDynGuiCache
        {
            get
            {
                return articleDynGuiCache.Value;
            }
        }

        public WindowCache OccurrenecDynGuiCache
        {
            get
            {
                return occurrenceDynGuiCache.Value;
            }
        }

        public WindowCache RdsDynGuiCache
        {
            get
            {
                return rdsDynGuiCache.Value;
            }
        }
    }
}
