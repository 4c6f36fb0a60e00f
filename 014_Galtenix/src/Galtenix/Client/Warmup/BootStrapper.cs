/*
 * Performs the client's startup registration in two stages. Run discovers and configures
 * assemblies from the loaded app domain and the file system, limited to the
 * DesktopClientConfiguration name list. It then names the calling thread and registers item
 * property mappers and resource dictionaries through Container.Instance. AfterLogin, called
 * separately with a container, registers view-model and GUID-to-type mappings.
 */
using System.Linq;
using Frontend.Resources.WPF.ResourceDictionaryVault;
using Desktop.Common;
using Desktop.Common.ModuleRegistration;
using Galtenix.Client.WCF;
using Frontend.Infrastructure.DI;
using Frontend.WPF.Icons;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.Framework.Configuration;
using Infrastructure.Framework.Configuration.Assemblies;
using Infrastructure.Framework.Execution;
using Infrastructure.Modules;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.TypeDiscovery;
using Languages;
using System.Collections.Generic;
using System.Threading;
using System.Windows;

namespace Galtenix.Client.Warmup
{
    class BootStrapper
    {
        public void Run()
        {
            System.Action<AssembliesConfigurationBuilder> func = a => a.Include(DesktopClientConfiguration.NamesOfAssembliesToReflect);
            global::Infrastructure.Framework.Configuration.Configure.DiscoverAndConfigure(func, new List<ICanProvideAssemblies>
            {
                new AppDomainAssemblyProvider(),
                new FileSystemAssemblyProvider(new FileSystem()),
            });

            // Configure gives the name UI to whatever thread calls Run. Because a thread's Name
            // can be set only once, a second Run on the same thread throws
            // InvalidOperationException.
            Configure();
            ConfigureLanguage();
            RegisterIocBindings(Container.Instance);
            Register(Container.Instance);
        }

        internal static void AfterLogin(IContainerGet container)
        {
            RegisterViewModelMappings(container);
            RegisterGuidToTypeMappings(container);
        }

        private static void RegisterIocBindings(IContainerGet container)
        {
        }

        private static void Register(IContainerGet container)
        {
            RegisterItemPropertyMappers(container);
            RegisterResourceDictionaries(container);
        }

        /// <summary>
        /// Gathers the dictionaries from all providers into one list, then merges it into the
        /// current GaltenixClient's application-level resources.
        /// </summary>
        private static void RegisterResourceDictionaries(IContainerGet container)
        {
            var collection = container.Get<IInstancesOf<IHaveResourceDictionariesToRegister>>()
                                      .SelectMany(registrator => registrator.GetDictionaries()).ToList();
            global::Frontend.Infrastructure.GaltenixClient.Current.Resources.MergedDictionaries.AddRangeUnique(collection);
        }

        private static void RegisterViewModelMappings(IContainerGet container)
        {
            // ToList takes a snapshot of all registrars before any of them runs; each one then
            // adds its own mappings.
            foreach (var mapping in container.Get<IInstancesOf<INeedToRegisterViewModelMappings>>().ToList())
            {
                mapping.RegisterViewModelMappings();
            }
        }

        private static void RegisterGuidToTypeMappings(IContainerGet container)
        {
            foreach (var guidTypeMapping in container.Get<IInstancesOf<INeedToRegisterGuidMappings>>().ToList())
            {
                guidTypeMapping.RegisterGuidToTypeMappings();
            }
        }

        private static void RegisterItemPropertyMappers(IContainerGet container)
        {
            // Every registrar receives the same factory instance, fetched once from the container.
            var mappers = container.Get<IInstancesOf<INeedToRegisterItemPropertyMappers>>().ToList();

            var mapperFactory = container.Get<IItemPropertyMapperFactory>();
            foreach (var mapper in mappers)
            {
                mapper.RegisterWithItemPropertyMapperFactory(mapperFactory);
            }
        }

        private void ConfigureLanguage()
        {
        }

        private void Configure()
        {
            Thread.CurrentThread.Name = "UI";
        }
    }
}
