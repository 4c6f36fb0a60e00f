/*
 * Creates the application's dependency-injection container: a Ninject kernel loaded with
 * framework, data, domain, UI and add-on modules, wrapped through ContainerFactory and returned as
 * IContainer. The kernel is also kept in a static property for direct access.
 */
using Desktop.Articles.Configuration;
using Desktop.Common;
using Desktop.Common.Configuration;
using Desktop.Common.Images.Services;
using Desktop.Reports.Configuration;
using Desktop.Rooms.Configuration;
using Frontend.Controls.WPF.Configuration;
using Frontend.Infrastructure.DI;
using Infrastructure.Framework.Configuration;
using Infrastructure.Framework.Execution;
using Infrastructure.Framework.Ninject;
using Ninject;
using Ninject.Extensions.Factory;
using Ninject.Modules;
using Torvoza.Galtenix.AddOns.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.ViewModel;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Configuration;

namespace Torvoza.Galtenix.ArchiCAD.Configuration
{
	public class ContainerCreator : ICanCreateContainer
	{
		/// <summary>
		/// Replaced on every CreateContainer call, so readers always see the kernel of the most
		/// recently created container.
		/// </summary>
		public static StandardKernel Kernel { get; private set; }

		public IContainer CreateContainer()
		{
			Kernel = new StandardKernel(
				new FuncModule(),
				new DatabaseNinjectModule(),
				new OrmNinjectModule(),
				new SecurityNinjectModule(),
				new ArchiCadModule(),
				new ArchicadNinjectModule(),
				new SharedCsLibraryModule(),
				new DomainNinjectModule(),
				new ControlsNinjectModule(),
				new SharedDesktopCommonNinjectModule(),
				new DomainServicesNinjectModule(),
				new RoomNinjectModule(),
				new ArticleNinjectModule(),
				new UtilsNinjectModule(),
				new Desktop.Reports.Configuration.ReportsNinjectConfiguration(),
				new SharedAddinsNinjectModule()
			);

			IContainerBinding containerRoot = ContainerFactory.Create(Kernel);
			// The cast throws InvalidCastException if the wrapper that ContainerFactory returns
			// does not implement IContainer.
			return (IContainer)containerRoot;
		}
	}
}
