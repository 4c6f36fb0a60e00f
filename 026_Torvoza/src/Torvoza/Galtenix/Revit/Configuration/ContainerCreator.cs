/*
 * Builds the dependency-injection container. CreateContainer creates a Ninject kernel loaded with
 * the listed modules, keeps it in the static Kernel property and wraps it into an IContainer
 * through ContainerFactory. Later steps that load more modules, such as
 * RevitConfiguration.Configure, read Kernel, so CreateContainer must run before them.
 */
using AddIns.Revit.Import.Instances;
using Infrastructure.Framework.Configuration;
using Infrastructure.Framework.Execution;
using Infrastructure.Framework.Ninject;
using Ninject;
using Ninject.Extensions.Factory;
using Ninject.Modules;
using Torvoza.Galtenix.Configuration;
using Desktop.Common.Configuration;
using Desktop.Reports.Configuration;
using Desktop.Articles.Configuration;
using Integration.Components.Configuration;
using Frontend.Controls.WPF.Configuration;
using Desktop.Rooms.Configuration;

namespace Torvoza.Galtenix.Revit.Configuration
{
	public class ContainerCreator : ICanCreateContainer
	{
		public IContainer CreateContainer()
		{
			// Each call replaces the static Kernel with a new kernel. FuncModule comes from
			// Ninject.Extensions.Factory and lets bindings be injected as Func delegates.
			Kernel = new StandardKernel(new FuncModule(),
				new LegacyInfrastructureNinjectModule(),
				new DatabaseNinjectModule(),
				new OrmNinjectModule(),
				new DomainNinjectModule(),
				new DomainServicesNinjectModule(),
				new SharedCsLibraryModule(),
				new SecurityNinjectModule(),
				new RevitModule(),
				new ScopeModule(),
				new ImportSystemsBindingModule(),
				new UtilsNinjectModule(),
				new ArticleNinjectModule(),
				new ControlsNinjectModule(),
				new RoomNinjectModule(),
				new SharedDesktopCommonNinjectModule(),
				new ReportsNinjectConfiguration(),
				new SharedAddinsNinjectModule());

			var result = ContainerFactory.Create(Kernel);

			return result;
		}

		/// <summary>
		/// Set only by CreateContainer and null until that has run.
		/// </summary>
		public static StandardKernel Kernel { get; private set; }
	}

	public class Configurator : ICanConfigure
	{
		public void Configure(IConfigure configure)
		{
		}
	}
}
