/*
 * Sets up the host add-in's dependency-injection container and framework settings, and loads
 * missing assemblies from the add-in's own folder. Start and Stop attach and detach an
 * AssemblyResolve handler that looks for a requested assembly next to this assembly, or in a
 * culture subfolder for satellite resource assemblies. ContainerCreator builds a Ninject kernel
 * from a fixed list of modules and keeps it in a static property. Configure later loads one more
 * module into that same kernel, so CreateContainer must run first. Configure then sets the
 * frontend, the cultures and the event coordinator type, and lets each discovered property-mapper
 * module register with the shared mapper factory.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Infrastructure;
using Infrastructure.DI;
using Infrastructure.Extensions;
using Infrastructure.Framework.Configuration;
using Infrastructure.Framework.Execution;
using Infrastructure.Modules;
using Desktop.Common.Configuration;
using Frontend.WPF.Framework.Configuration;
using AddIns.Revit.Import.Instances;
using Torvoza.Galtenix.Configuration;

namespace Torvoza.Galtenix.Revit.Configuration
{
    public class RevitConfiguration : ICanConfigure
    {
        /// <summary>
        /// Set once by the static constructor from this assembly's location; RevitDllPath is the
        /// only folder ResolveAssembly searches.
        /// </summary>
        private static readonly Assembly ThisAssembly;
        private static readonly string RevitDll;
        private static readonly string RevitDllPath;

        static RevitConfiguration()
        {
            ThisAssembly = typeof(RevitConfiguration).Assembly;
            RevitDll = Path.GetFileName(ThisAssembly.Location);
            RevitDllPath = Path.GetDirectoryName(ThisAssembly.Location);
        }


        /// <summary>
        /// Builds a new array on each read. Distinct drops RevitDll if this assembly's file name
        /// already matches one of the listed names.
        /// </summary>
        public static string[] AssembliesToReflect
        {
            get
            {
                var assemblies = new List<string>();

                assemblies.Add("Domain.dll");
                assemblies.Add("Domain.Services.dll");
                assemblies.Add("CsLibrary.dll");
                assemblies.Add("Infrastructure.Integration.dll");
                assemblies.Add("Integration.Concepts.dll");
                assemblies.Add("Integration.Components.dll");
                assemblies.Add("Integration.Desktop.dll");
                assemblies.Add("Infrastructure.dll");
                assemblies.Add("Frontend.Infrastructure.dll");
                assemblies.Add("Frontend.Controls.WPF.dll");
                assemblies.Add("Frontend.WPF.dll");
                assemblies.Add("Desktop.Common.dll");
                assemblies.Add("Desktop.Articles.dll");
                assemblies.Add("Desktop.Rooms.dll");
                assemblies.Add("Desktop.Systems.dll");
                assemblies.Add("AddIns.dll");
                assemblies.Add("AddIns.Frontend.WPF.dll");

                assemblies.Add(RevitDll);

                return assemblies.Distinct().ToArray();
            }
        }

        /// <summary>
        /// Each call adds another subscription to the process-wide event, so calls should be paired
        /// with Stop.
        /// </summary>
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
            // Both cultures are fixed to en-US whatever the machine's settings are.
            configure.Culture = new CultureInfo("en-US");
            configure.UICulture = new CultureInfo("en-US");

            configure.Events.UncommittedEventStreamCoordinatorType = typeof(Infrastructure.Framework.Events.UncommittedEventStreamCoordinator);

            // Uses the static kernel from ContainerCreator, which stays null until CreateContainer
            // has run.
            ContainerCreator.Kernel.Load(new Integration.Components.ImplementationsModule());

            ConfigureModules();
        }

        private static void ConfigureModules()
        {
            RegisterItemPropertyMappers();
        }

        private static void RegisterItemPropertyMappers()
        {
            // The factory and the module list both come from the container, so the container must
            // already be built. Every module registers into this one factory instance, in
            // enumeration order.
            var propertyMapperFactory = Container.Instance.Get<Infrastructure.ORM.Property.Mapper.IItemPropertyMapperFactory>();
            var propertyMapperModules = Container.Instance.Get<Infrastructure.TypeDiscovery.IInstancesOf<INeedToRegisterItemPropertyMappers>>();

            propertyMapperModules.ForEach(module =>
            {
                module.RegisterWithItemPropertyMapperFactory(propertyMapperFactory);
            });

        }

        /// <summary>
        /// Example: a request for "X.resources, Culture=de-DE" gives the path
        /// &lt;dir&gt;\de-DE\X.resources.dll, and a request for "Y" gives &lt;dir&gt;\Y.dll.
        /// Returning null leaves the load failure to the runtime.
        /// </summary>
        private static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
        {
            var assemblyName = new AssemblyName(args.Name);
            var name = assemblyName.Name;
            var culture = assemblyName.CultureName;

            var dllToResolve = name + ".dll";

            var resourceToResolve = String.Empty;

            if (!String.IsNullOrEmpty(culture) && name.EndsWith(".resources", StringComparison.OrdinalIgnoreCase))
            {
                var parentFolder = Path.Combine(RevitDllPath, culture);

                resourceToResolve = Path.Combine(parentFolder, dllToResolve);

            }
            else
            {
                resourceToResolve = Path.Combine(RevitDllPath, dllToResolve);
            }

            if (!string.IsNullOrEmpty(resourceToResolve) && File.Exists(resourceToResolve))
            {
                // LoadFrom loads the file by path, so the assembly is loaded even though it is
                // outside the host's probing paths.
                var fileAssembly = Assembly.LoadFrom(resourceToResolve);
                return fileAssembly;
            }
            return null;
        }

    }

    public class ContainerCreator : ICanCreateContainer
    {
        /// <summary>
        /// Replaced on each CreateContainer call; Configure depends on it through Kernel.Load.
        /// </summary>
        public static Ninject.StandardKernel Kernel { get; private set; }
        public IContainer CreateContainer()
        {
            Kernel = new Ninject.StandardKernel(
                new Ninject.Extensions.Factory.FuncModule(),
                new DatabaseNinjectModule(),
                new OrmNinjectModule(),
                new Desktop.Common.Configuration.DomainNinjectModule(),
                new Desktop.Common.Configuration.DomainServicesNinjectModule(),
                new SharedCsLibraryModule(),
                new SecurityNinjectModule(),
                new RevitLinkNinjectModule(),
                new ImportSystemsBindingModule(),
                new UtilsNinjectModule(),
                new Desktop.Articles.Configuration.ArticleNinjectModule(),
                new Frontend.Controls.WPF.Configuration.ControlsNinjectModule(),
                new Desktop.Rooms.Configuration.RoomNinjectModule(),
                new Desktop.Common.Configuration.SharedDesktopCommonNinjectModule()
                );

            // Wraps the kernel in the framework's IContainer abstraction.
            var container = Infrastructure.Framework.Ninject.ContainerFactory.Create(Kernel);

            return container;


        }
    }

    public class Configurator : ICanConfigure
    {
        public void Configure(IConfigure configure)
        {
        }
    }
}
