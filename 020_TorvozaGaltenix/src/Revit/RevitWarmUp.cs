/*
 * Warm-up hooks around login. PreLogin does nothing. PostLogin starts mapper and cache preloading,
 * then queues a background job that preloads the attribute configuration caches of the current
 * project.
 */
namespace Torvoza.Galtenix.Revit
{
    using System.Threading;

    using Desktop.Common;

    using Torvoza.Galtenix.Classes;

    using Integration.Concepts.Configurations;

    internal static class RevitWarmUp
    {
        public static void PreLogin()
        {
        }

        public static void PostLogin()
        {
            // Start a preloading process for mappers.
            CommonWarmUp.PreloadMappersAndCache();

            // Preloading other configuration related items.
            PreLoadAttributeConfigurationData();
        }

        private static void PreLoadAttributeConfigurationData()
        {
            // The work runs on the thread pool, so PostLogin returns without waiting. The body is
            // wrapped in the delegate returned by CommonWarmUp.Safely.
            ThreadPool.QueueUserWorkItem(CommonWarmUp.Safely(s =>
            {
                // ProjectBase.CurrentInstance is read when the job runs, not when it is queued.
                ProjectBase.CurrentInstance.Cache.Preload<AttributeConfiguration>();
                ProjectBase.CurrentInstance.Cache.Preload<AttributeConfigurationElement>();
            }));
        }
    }
}
