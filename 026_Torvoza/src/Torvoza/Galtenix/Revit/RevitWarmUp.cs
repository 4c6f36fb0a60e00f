using Desktop.Common;
using Domain;
using Torvoza.Galtenix.Classes;
using System.Threading;

namespace Torvoza.Galtenix.Revit
{
    internal static class RevitWarmUp
    {
        #region Methods

        public static void PreLogin() { }

        /// <summary>
        /// Runs after login because the preload reads the current project's cache.
        /// </summary>
        public static void PostLogin()
        {
            CommonWarmUp.PreloadMappersAndCache();
            PreLoadAttributeConfigurationData();
        }

        private static void PreLoadAttributeConfigurationData()
        {
            // Preloading runs on a thread-pool thread so that login returns without waiting;
            // nothing waits for it, and a failure skips the warmup.
            ThreadPool.QueueUserWorkItem(CommonWarmUp.Safely(s =>
            {
                ((ItemCacheBase)ProjectBase.CurrentInstance.Cache).Preload<Integration.Concepts.Configurations.AttributeConfiguration>();
                ((ItemCacheBase)ProjectBase.CurrentInstance.Cache).Preload<Integration.Concepts.Configurations.AttributeConfigurationElement>();
            }));
        }

        #endregion Methods
    }
}
