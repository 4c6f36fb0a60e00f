/*
 * Registers the Ninject bindings for file-service preferences, caches, the IFC connection status,
 * async and app-settings services, and the default list configuration. Several bindings call a
 * factory that reads ProjectBase.CurrentInstance when the service is resolved, so a current
 * project must exist before those services are requested. No scope is given, so Ninject's default
 * transient scope applies and each resolution runs the factory again.
 */
using Ninject;
using Ninject.Modules;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.WPF.Multithreading;
using Frontend.WPF.Utils;
using Frontend.WPF.ClientConfiguration;
using Infrastructure.FileService;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Caches;
using Torvoza.Galtenix.MVVM.Multithreading;
using Domain.Services;
using IIfcConnectionStatus = Integration.Concepts.IIfcConnectionStatus;

namespace Torvoza.Galtenix.Configuration
{
	public class CsLibraryModule : NinjectModule
	{
		public override void Load()
		{
			Bind<IFileServicePreferences>().To<FileServicePreferences>();
			this.Bind<IArticleGroupNameCache>()
				.To<ArticleGroupNameCache>();
			this.Bind<IIfcConnectionStatus>()
							.ToMethod(GetICanConnectToIfc);
			Bind<IAsyncHelper>()
				.To<AsyncController>();
			this.Bind<IAppSettings>()
				.To<AppSettings>();
			this.Bind<ParametricItemListConfiguration>()
				.ToMethod(SetupDefaultConfigurationForList);
            this.Bind<IItemCache>()
                .ToMethod(GetItemCache);
        }

        private static IItemCache GetItemCache(Ninject.Activation.IContext ct)
        {
            // The item cache is owned by the current project, so every resolution returns that
            // project's cache.
            return ProjectBase.CurrentInstance.Cache;
        }

        private static IIfcConnectionStatus GetICanConnectToIfc(Ninject.Activation.IContext ct)
		{
			// The project object itself serves as the connection status.
			return ProjectBase.CurrentInstance;
		}

		static ParametricItemListConfiguration SetupDefaultConfigurationForList(Ninject.Activation.IContext context)
		{
			// Reads the page size from the registry through a new reader on every resolution, so a
			// changed stored value is picked up the next time the configuration is resolved.
			return new ParametricItemListConfiguration
					   {
						   DefaultPageSize = new Classes.Item.DefaultPageSizeReader(new Desktop.Common.Registry.RegistryProvider(ProjectBase.CurrentInstance)).ReadListSize()
					   };
		}
	}
}
