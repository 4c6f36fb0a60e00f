/*
 * Wires the Revit add-in into the host. Start and Stop add and remove an AssemblyResolve handler
 * that loads missing assemblies from this add-in's own folder, or from a culture subfolder for
 * satellite resources. Configure selects the desktop frontend, en-US cultures and the event
 * coordinator, and loads ImplementationsModule into the kernel that ContainerCreator built. It
 * then lets each resolved INeedToRegisterItemPropertyMappers register with the shared mapper
 * factory. AssembliesToReflect lists DLL names for type discovery, including this add-in's own
 * file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using AddIns;
using Infrastructure.Extensions;
using Infrastructure.Framework.Configuration;
using Infrastructure.Framework.Execution;
using Infrastructure.Framework.Events;
using Infrastructure.Framework.Ninject;
using Infrastructure.Modules;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.TypeDiscovery;
using Frontend.Controls.WPF.Configuration;
using Desktop.Common.Configuration;
using Desktop.Articles.Configuration;
using Frontend.Infrastructure.DI;
using Frontend.WPF.Framework.Configuration;
using Ninject.Extensions.Factory;
using Ninject.Modules;
using Integration.Components;
using Integration.Components.Configuration;
using Container = Frontend.Infrastructure.DI.Container;



namespace Torvoza.Galtenix.Revit.Configuration
{
	public class RevitConfiguration : ICanConfigure
	{
		private static readonly Assembly ThisAssembly;

		static RevitConfiguration()
		{
			// ThisAssembly is filled first because RevitDll and RevitDllPath both come from its
			// Location. For example, a location of C:\AddIns\X\Plugin.dll gives RevitDll
			// "Plugin.dll" and RevitDllPath "C:\AddIns\X".
			ThisAssembly = typeof(RevitConfiguration).Assembly;
			RevitDll = Path.GetFileName(ThisAssembly.Location);
			RevitDllPath = Path.GetDirectoryName(ThisAssembly.Location);
		}

		private static readonly string RevitDll;
		private static readonly string RevitDllPath;
		public static string[] AssembliesToReflect
		{
			get
			{
				var assemblyNames = new List<string>
				{
					"Domain.dll",
					"Domain.Services.dll",
					"CsLibrary.dll",
					"Infrastructure.Integration.dll",
					"Integration.Concepts.dll",
                    "Integration.Components.dll",
                    "Integration.Desktop.dll",
                    "Integration.Office.dll",
                    "Infrastructure.dll",
					"Frontend.Infrastructure.dll",
					"Frontend.Controls.WPF.dll",
					"Frontend.WPF.dll",
					"Desktop.Common.dll",
					"Desktop.Articles.dll",
					"Desktop.Reports.dll",
					"Desktop.Rooms.dll",
					"Desktop.Systems.dll",
					"AddIns.dll",
					"AddIns.Frontend.WPF.dll",
					RevitDll
				};
				AssemblyVerifier.VerifyAssemblyWhitelist(ThisAssembly, assemblyNames);
				// Distinct drops a repeat if this add-in's own file name matches one of the listed
				// names. The default string comparison is case-sensitive, so names that differ
				// only in case both stay.
				return assemblyNames.Distinct().ToArray();
			}
		}

		public static void Start()
		{
			AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
		}

		public static void Stop()
		{
			AppDomain.CurrentDomain.AssemblyResolve -= ResolveAssembly;
		}

		public void Configure(IConfigure configure)
		{
			configure.Frontend.Desktop();
			configure.Culture = new CultureInfo("en-US");
			configure.UICulture = new CultureInfo("en-US");
			configure.Events.UncommittedEventStreamCoordinatorType = typeof(UncommittedEventStreamCoordinator);

            // Depends on ContainerCreator.CreateContainer having set Kernel already. These
            // bindings are added to a kernel that is already built, on top of the modules passed
            // to its constructor.
            ContainerCreator.Kernel.Load(new INinjectModule[] { new ImplementationsModule() });

			ConfigureModules();
		}

		private static void ConfigureModules()
		{
			RegisterItemPropertyMappers();
		}

		private static void RegisterItemPropertyMappers()
		{
			// The mapper factory and the registering modules both come from the container, so this
			// step has to follow the kernel load above.
			var mapperFactory = Container.Instance.Get<IItemPropertyMapperFactory>();
			var modules = Container.Instance.Get<IInstancesOf<INeedToRegisterItemPropertyMappers>>();
			modules.ForEach(module => module.RegisterWithItemPropertyMapperFactory(mapperFactory));
		}


		private static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
		{
			// For example, a request for "Foo.resources, Culture=de" gives name "Foo.resources"
			// and culture "de", so the probe is RevitDllPath\de\Foo.resources.dll. A plain "Foo"
			// probes RevitDllPath\Foo.dll.
			var assemblyName = new AssemblyName(args.Name);

			var name = assemblyName.Name;
			var culture = assemblyName.CultureName;

			var expectedDllName = name + ".dll";
			var plugingDll = string.Empty;

			// try to find .resources.dll in computer-language sub-folder:
			if (!string.IsNullOrEmpty(culture) && name.EndsWith(".resources", StringComparison.OrdinalIgnoreCase))
			{
				//.resources.dll is searched in a language-specific folder
				var languageFolder = Path.Combine(RevitDllPath, culture);
				plugingDll = Path.Combine(languageFolder, expectedDllName);
			}
			else
			{
				plugingDll = Path.Combine(RevitDllPath, expectedDllName);
			}

			// try to load dll:
			if (!String.IsNullOrEmpty(plugingDll) && File.Exists(plugingDll))
			{
				var assembly = Assembly.LoadFrom(plugingDll);
				return assembly;
			}

			// Returning null tells the runtime this handler could not supply the assembly, so
			// resolution goes on without it.
			return null;
		}
	}
}
