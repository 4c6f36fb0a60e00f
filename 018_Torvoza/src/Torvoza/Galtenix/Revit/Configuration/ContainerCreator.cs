/*
 * Builds the Ninject kernel from the listed modules and wraps it as the framework container.
 * Configurator's Configure does nothing.
 */
using AddIns.Revit.Import.Instances;
using Autodesk.Revit.UI;
using Desktop.Common.Configuration;
using Infrastructure.Configuration;
using Infrastructure.Framework.Configuration;
using Ninject;
using Torvoza.Galtenix.Configuration;

namespace Torvoza.Galtenix.Revit.Configuration
{
	public class ContainerCreator : ICanCreateContainer
	{
		/// <summary>
		/// This is static so later configuration can load more modules into the same kernel. It
		/// stays null until CreateContainer has run.
		/// </summary>
		public static StandardKernel Kernel { get; private set; }

		public Infrastructure.Framework.Execution.IContainer CreateContainer()
		{
			Kernel = new StandardKernel(
				new DatabaseModule(),
				new OrmModule(),
                new DomainServicesNinjectModule(),
				new SecurityModule(),
				new RevitLinkModule(),
                new ImportSystemsBindingModule(),
				new UtilsModule(),
				new InfrastructureModule());

			return new Infrastructure.Framework.Ninject.Container(Kernel);
		}
	}

	public class Configurator : ICanConfigure
	{
		public void Configure(IConfigure configure)
		{
		}
	}
}
