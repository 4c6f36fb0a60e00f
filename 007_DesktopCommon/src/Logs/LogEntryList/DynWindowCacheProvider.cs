/*
 * Supplies four WindowCache trees, for systems, articles, article occurrences and the one built
 * with RDSCacheSettings, each created on first access. Each Lazy factory first checks the user's
 * rights. If the matching read right or the admin flag is present, it makes a root with a
 * localized title, has DynamicCacheBuilder fill it through the SQL executer with type-specific
 * settings, sorts the children and returns it. Otherwise the factory returns null. Lazy keeps
 * whatever the factory returned, null included, so each permission check and database load runs
 * once per provider instance, and later permission changes are not seen.
 */
using System;
using Domain;
using Domain.DynGui;
using Infrastructure.Data;
using Languages;

namespace Desktop.Common.Logs.LogEntryList
{
    public class DynWindowCacheProvider : IDynWindowCacheProvider
    {
        private readonly ISqlExecuter executer;
        private readonly IUserPermission user;

        private readonly Lazy<WindowCache> systemDynGuiCache;
        private readonly Lazy<WindowCache> articleDynGuiCache;
        private readonly Lazy<WindowCache> occurrenceDynGuiCache;
        private readonly Lazy<WindowCache> rdsDynGuiCache;

        public DynWindowCacheProvider(IUserPermission user, ISqlExecuter executer)
        {
            this.user = user;
            this.executer = executer;
            systemDynGuiCache = new Lazy<WindowCache>(() =>
            {
                if (user.SystemRights.HasReadPermission() || user.IsAdmin)
                {
                    var systemCache = new WindowCache(Language.GetLang("LANG_SYSTEMS"), true);
                    // The builder's return value replaces the local root, so the cache handed out
                    // is whatever Build returns.
                    systemCache = new DynamicCacheBuilder().Build(systemCache, this.executer, new SystemCacheSettings());
                    systemCache.SortChildren();
                    return systemCache;
                }
                return null;
            });
            articleDynGuiCache = new Lazy<WindowCache>(() =>
            {
                // Articles and occurrences share one rule: equipment read rights, tender read
                // rights or admin.
                if (user.EquipmentRights.HasReadPermission() || user.TenderRights.HasReadPermission() || user.IsAdmin )
                {
                    var cache = new WindowCache(Language.GetLang("LANG_ARTICLE"), true);
                    cache = new DynamicCacheBuilder().Build(cache, this.executer, new ArticleTypeCacheSettings());
                    cache.SortChildren();
                    return cache;
                }
                return null;
            });
            occurrenceDynGuiCache = new Lazy<WindowCache>(() =>
            {
                if (user.EquipmentRights.HasReadPermission() || user.TenderRights.HasReadPermission() || user.IsAdmin )
                {
                    var cache = new WindowCache(Language.GetLang("LANG_ARTICLE_OCCURRENCE"), true);
                    cache = new DynamicCacheBuilder().Build(cache, this.executer, new ArticleInstanceCacheSettings());
                    cache.SortChildren();
                    return cache;
                }
                return null;
            });
            rdsDynGuiCache = new Lazy<WindowCache>(() =>
            {
                // The RDS cache is gated by room read rights or admin.
                if (user.RoomRights.HasReadPermission() || user.IsAdmin)
                {
                    var cache = new WindowCache(Language.GetLang("LANG_RFP"), true);
                    cache = new DynamicCacheBuilder().Build(cache, this.executer, new RDSCacheSettings());
                    cache.SortChildren();
                    return cache;
                }
                return null;
            });
        }

        /// <summary>
        /// These properties trigger the build on first read and return null for a user without the
        /// right, so callers must allow for null.
        /// </summary>
        public WindowCache SystemDynGuiCache => systemDynGuiCache.Value;
        public WindowCache ArticleDynGuiCache => articleDynGuiCache.Value;
        public WindowCache OccurrenecDynGuiCache => occurrenceDynGuiCache.Value;
        public WindowCache RdsDynGuiCache => rdsDynGuiCache.Value;
    }
}
