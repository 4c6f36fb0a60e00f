using System;
using System.IO;
using System.Runtime;
using System.Threading;
using Domain;
using Domain.Services;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure;
using Infrastructure.ORM.Property.Mapper;
using Desktop.Common.Lists.Saver;
using DI = Frontend.Infrastructure.DI;

namespace Desktop.Common
{
    /// <summary>
    /// Starts mapper and cache preloads on pool threads and starts startup profiling.
    /// </summary>
    public static class CommonWarmUp
    {
        public static void PreloadMappersAndCache()
        {
            // Mappers and cache entities are each queued again from this work item, so the two
            // preloads still run in parallel.
            ThreadPool.QueueUserWorkItem(Safely(s =>
            {
                PreloadMappers();
                PreloadCacheEntites(s);
            }));
        }

        public static void PreloadMappers()
        {
            ThreadPool.QueueUserWorkItem(Safely(LoadMappers));
        }

        public static void PreloadCacheEntities()
        {
            ThreadPool.QueueUserWorkItem(Safely(PreloadCacheEntites));
        }

        /// <summary>
        /// Call once at startup, before the code whose JIT work should be recorded.
        /// </summary>
        public static void StartProfiling()
        {
            // Path to profile optimization file, may be different depending on windows version and settings
            var tempRoot = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData, System.Environment.SpecialFolderOption.Create);
            // inject unique path since it will lock the folder while profiling is in progress
            var uniqueTempRoot = Path.Combine(Path.GetTempPath(), GaltenixInfo.ApplicationName());

            // Manually ensure it exists, since ProfileOptimize won't do that for us
            try
            {
                // CreateDirectory does nothing if the folder already exists. On IOException the
                // local application data folder is used instead.
                Directory.CreateDirectory(uniqueTempRoot);
            }
            catch (IOException)
            {
                // fall back to normal
                uniqueTempRoot = tempRoot;
            }
            // The root must be set before StartProfile or no profile is written.
            ProfileOptimization.SetProfileRoot(uniqueTempRoot);

            // Keep track of all method streaming to file to guide profile optimized startup
            ProfileOptimization.StartProfile(GaltenixInfo.ApplicationBuildName() + ".Profile");
        }

        /// <summary>
        /// Builds property mappers ahead of first use, so later lookups avoid the cost. The result
        /// of each Get is dropped on purpose.
        /// </summary>
        private static void LoadMappers(object state)
        {
            var propertyMapperFac = LegacyItemPropertyMapperFactory.Instance;

            // common
            propertyMapperFac.Get<GaltenixUser>();

            // Only types the current user may read are loaded, matching the rights checks below.
            var user = DI.Container.Instance.Get<IUser>();

            // equipment
            if (user.EquipmentRights.HasReadPermission())
            {
                propertyMapperFac.Get<Article>();
                propertyMapperFac.Get<ArticleFile>();
                propertyMapperFac.Get<Occurrence>();
                propertyMapperFac.Get<Domain.System>();
                propertyMapperFac.Get<SystemOccurrenceMap>();
                propertyMapperFac.Get<EquipmentListType>();
                propertyMapperFac.Get<OccurrencePriority>();
                propertyMapperFac.Get<BudgetGroup>();
                propertyMapperFac.Get<SystemFile>();
                propertyMapperFac.Get<ProductFile>();
                propertyMapperFac.Get<OccurrenceFile>();
                propertyMapperFac.Get<ProjectFile>();
                propertyMapperFac.Get<ResponsibilityFile>();
            }

            // rooms
            if (user.RoomRights.HasReadPermission())
            {
                propertyMapperFac.Get<Room>();
                propertyMapperFac.Get<RoomTemplate>();
                propertyMapperFac.Get<RoomFile>();
                propertyMapperFac.Get<RoomTemplateFile>();
                propertyMapperFac.Get<RoomLevelFile>();
            }

        }

        /// <summary>
        /// Fills the item cache in the background. The state argument is ignored.
        /// </summary>
        private static void PreloadCacheEntites(object state)
        {
            var cache = DI.Container.Instance.Get<IItemCache>();
            cache.Preload<ProjectEntity>();
            cache.Preload<ListSettingsDbPersister.ListSetting>();
            cache.Preload<Responsibility>();

            // equipment
            var user = DI.Container.Instance.Get<IUser>();
            // Equipment lookups are loaded only with equipment read rights. The other types load
            // for every user.
            if (user.EquipmentRights.HasReadPermission())
            {
                cache.Preload<ArticleLevel>();
                cache.Preload<SubArticleCategory>();
                cache.Preload<OccurrencePriority>();
                cache.Preload<OccurrenceOwner>();
                cache.Preload<Currency>();
            }

            // files
            cache.Preload<FileClassification>();
        }

        /// <summary>
        /// A failed preload is skipped, as the data is loaded on demand later; an exception left
        /// on a thread-pool thread would end the whole process.
        /// </summary>
        public static WaitCallback Safely(WaitCallback preload)
        {
            return s =>
            {
                try
                {
                    preload(s);
                }
                catch (Exception)
                {
                }
            };
        }
    }
}
