/*
 * Configures the Revit add-in's desktop frontend with fixed en-US cultures, the event stream
 * coordinator, extra bindings in the shared kernel, a queued system-selection check and the
 * registration of every Galtenix module. Configure relies on ContainerCreator.CreateContainer
 * having already filled ContainerCreator.Kernel.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.UI;
using Frontend.WPF;
using Frontend.WPF.Framework.Configuration;
using Infrastructure.Framework.Configuration;
using Infrastructure.Modules;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.TypeDiscovery;
using Integration.Components;
using Ninject;
using Torvoza.Galtenix.Configuration;
using Desktop.Common.Configuration;

namespace Torvoza.Galtenix.Revit.Configuration
{
	public class RevitConfiguration : ICanConfigure
	{
		public static string[] AssembliesToReflect
		{
			get
			{
				var assemblies = new List<string>
				{
					"Domain.dll",
					"Domain.Services.dll",
					"CsLibrary.dll",
					"Infrastructure.Integration.dll",
					"Integration.Concepts.dll",
					"Integration.Components.dll",
					"Infrastructure.dll",
					"Frontend.Infrastructure.dll",
					"Frontend.Controls.WPF.dll",
					"Frontend.WPF.dll",
                    "Desktop.Common.dll",
				};

				// The list is rebuilt on every read, so the add-in's own assembly, whatever its
				// name, is the last entry.
				var myDllName = Assembly.GetExecutingAssembly().GetName().Name + ".dll";
				assemblies.Add(myDllName);

				return assemblies.ToArray();
			}
		}

		public void Configure(IConfigure configure)
		{
			configure.Frontend.Desktop();
			configure.Culture = new CultureInfo("en-US");
			configure.UICulture = new CultureInfo("en-US");
			configure.Events.UncommittedEventStreamCoordinatorType = typeof(UncommittedEventStreamCoordinator);			
			ContainerCreator.Kernel.Load(new ImplementationsModule());
			SetUpSystemWatcher(configure.Container.Get<SelectedSystemWatcher>());
			ConfigureModules();
		}

		private static void ConfigureModules()
		{
			var propertyMapperFactory = Infrastructure.Framework.Configuration.Configure.Instance.Container.Get<IItemPropertyMapperFactory>();

			// OrderBy is deferred, so each ForEach below sorts the modules by DesiredOrder again.
			// Because there are two separate passes, every module registers with the property
			// mapper factory before any module registers its GUID-to-type mappings.
			var modules = Infrastructure.Framework.Configuration.Configure.Instance.Container
				.Get<IInstancesOf<IGaltenixModule>>()
				.ToList()
				.OrderBy(m => m.DesiredOrder);

			modules.ForEach(module => module.RegisterWithItemPropertyMapperFactory(propertyMapperFactory));
			modules.ForEach(module => module.RegisterGuidToTypeMappings());
		}

		private void SetUpSystemWatcher(SelectedSystemWatcher watcher)
		{
			// The selection check runs as a task queued on the plugin, not during Configure
			// itself.
			GaltenixRevitPlugin.EnqueueTask(watcher.CheckSystemSelection, EmptyTaskOwner.Instance);
		}
	}
}
