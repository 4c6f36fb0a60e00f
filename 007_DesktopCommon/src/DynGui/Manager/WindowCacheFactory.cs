/*
 * Builds a WindowCache for each form area on request. Each public method passes GetCachefor a
 * function that constructs the matching cache manager from the shared message box service.
 * GetCachefor then builds the cache with the SQL executer and sorts its children. Every call
 * builds a new cache, and nothing is kept between calls.
 */
using System;
using Domain;
using Domain.DynGui;
using Frontend.WPF.Services;
using Infrastructure.Data;

namespace Desktop.Common.DynGui.Manager
{
    public class WindowCacheFactory : IWindowCacheFactory
    {
        private readonly IMessageBoxService messageBoxService;
        private readonly ISqlExecuter executer;
        /// <summary>
        /// Held as a delegate so the user is read each time an article type cache is built, not
        /// once when the factory is created.
        /// </summary>
        private readonly Func<IUser> getCurrentUser;

        public WindowCacheFactory(IMessageBoxService messageBoxService, ISqlExecuter executer, Func<IUser> getCurrentUser)
        {
            this.messageBoxService = messageBoxService;
            this.executer = executer;
            this.getCurrentUser = getCurrentUser;
        }
        public WindowCache GetArticleCache()
        {
            return GetCachefor(m => new ArticleCacheManager(m));
        }
        
        public WindowCache GetArticleInstanceCache()
        {
            return GetCachefor(m => new ArticleInstanceCacheManager(m));
        }

        public WindowCache GetArticleTypeCache()
        {
            // Only the article type manager also needs the current user, which is fetched at this
            // point.
            return GetCachefor(m => new ArticleTypeCacheManager(getCurrentUser.Invoke(), m));
        }

        public WindowCache GetFunctionProgramCache()
        {
            return GetCachefor(m => new FunctionProgramCacheManager(m));
        }

        public WindowCache GetRdsCache()
        {
            return GetCachefor(m => new RdsCacheManager(m));
        }

        public WindowCache GetReportCache()
        {
            return GetCachefor(m => new ReportCacheManager(m));
        }

        public WindowCache GetPurchaseAndConsignationCache()
        {
            return GetCachefor(m => new PurchaseAndConsignationCacheManager(m));
        }

        public WindowCache GetPurchaseOnlyCache()
        {
            return GetCachefor(m => new PurchaseOnlyCacheManager(m));
        }

        public WindowCache GetConsignationOnlyCache()
        {
            return GetCachefor(m => new ConsignationOnlyCacheManager(m));
        }

        public WindowCache GetMidafenCache()
        {
            return GetCachefor(m => new MidafenCacheManager(m));
        }

        public WindowCache GetSystemCache()
        {
            return GetCachefor(m => new SystemCacheManager(m));
        }

        public WindowCache GetRoomSurfaceTreatmentCache()
        {
            return GetCachefor(m => new RoomSurfaceTreatmentCacheManager(m));
        }

        /// <summary>
        /// The constraint means only DynamicCacheManager subtypes can be made, so Build is always
        /// available.
        /// </summary>
        private WindowCache GetCachefor<T>(Func<IMessageBoxService, T> maker) where T : DynamicCacheManager
        {
            var cache = maker.Invoke(messageBoxService).Build(executer);
            // Sorting happens after Build so it covers everything the build loaded, and callers
            // receive a cache that is already ordered.
            cache.SortChildren();

            return cache;
        }
    }
}
