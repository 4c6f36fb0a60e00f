using System.Threading;
using Desktop.Common;
using Desktop.Common.Images.Services;
using Frontend.Infrastructure.DI;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.ArchiCAD.Configuration
{
	/// <summary>
	/// Post-login preloading. The attribute-configuration preload runs on a thread-pool thread, so
	/// PostLogin does not wait for it.
	/// </summary>
	public static class ArchicadWarmup
	{
		internal static void PostLogin()
		{
			CommonWarmUp.PreloadMappersAndCache();
			PreLoadAttributeConfigurationData();
		}

		private static void PreLoadAttributeConfigurationData()
		{
			// Exceptions are caught and the warmup is skipped. A failure in any Preload stops the remaining ones,
			// and that happens on a thread-pool thread.
			ThreadPool.QueueUserWorkItem(CommonWarmUp.Safely(s =>
			{
				var cache = ProjectBase.CurrentInstance.Cache;
				cache.Preload<Integration.Concepts.Configurations.AttributeConfiguration>();
				cache.Preload<Integration.Concepts.Configurations.AttributeConfigurationElement>();
				cache.Preload<Domain.RoomCoreField>();
				cache.Preload<Domain.RoomGroupType>();
				cache.Preload<Domain.RoomGroup>();
				cache.Preload<Domain.RoomMeasurementField>();
			}));
		}
	}
}
