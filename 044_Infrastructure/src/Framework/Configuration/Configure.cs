using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Infrastructure.Framework.Configuration.Assemblies;
using Infrastructure.Framework.Defaults;
using Infrastructure.Framework.Events;
using Infrastructure.Framework.Execution;
using Infrastructure.TypeDiscovery;

namespace Infrastructure.Framework.Configuration
{
    /// <summary>
    /// Starts the program's infrastructure: finds the types of the configured assemblies, has the
    /// program's one ICanCreateContainer make the container (bound to itself, the assembly provider,
    /// the type discoverer and IInstancesOf&lt;&gt;, and handed to Infrastructure.DI.Container), lets
    /// every ICanConfigure adjust the configuration, initializes the frontend target and the
    /// events, and tells every IWantToKnowWhenConfigurationIsDone.
    /// </summary>
    public class Configure : IConfigure
    {
        private static readonly object ConfigureLock = new object();

        private Configure(IContainer container)
        {
            Container = container;
            Frontend = new FrontendConfiguration();
            Events = new EventsConfiguration();
            Culture = CultureInfo.CurrentCulture;
            UICulture = CultureInfo.CurrentUICulture;
        }

        /// <summary>The configuration made last; null before DiscoverAndConfigure ran.</summary>
        public static Configure Instance { get; private set; }

        public IContainer Container { get; }

        public IFrontendConfiguration Frontend { get; }

        public IEventsConfiguration Events { get; }

        public CultureInfo Culture { get; set; }

        public CultureInfo UICulture { get; set; }

        /// <summary>
        /// Configures from the assemblies the providers offer (the loaded ones when none is given)
        /// that the builder's rule includes. A program with no ICanCreateContainer, or with more
        /// than one, can't be configured.
        /// </summary>
        public static Configure DiscoverAndConfigure(Action<AssembliesConfigurationBuilder> assembliesConfiguration = null,
            IEnumerable<ICanProvideAssemblies> assemblyProviders = null)
        {
            lock (ConfigureLock)
            {
                var builder = new AssembliesConfigurationBuilder();
                assembliesConfiguration?.Invoke(builder);
                var provider = new AssemblyProvider(assemblyProviders ?? new ICanProvideAssemblies[] { new AppDomainAssemblyProvider() }, builder);
                var discoverer = new TypeDiscoverer(new Execution.Assemblies(provider), new TypeFinder(), provider.ContractToImplementorsMap);

                var creatorType = discoverer.FindSingle(typeof(ICanCreateContainer));
                if (creatorType == null)
                {
                    throw new InvalidOperationException("No ICanCreateContainer found in the configured assemblies.");
                }

                var container = ((ICanCreateContainer)Activator.CreateInstance(creatorType, true)).CreateContainer();
                container.Bind<IContainer>(container);
                container.Bind<IContainerGet>(container);
                container.Bind<IContainerBinding>(container);
                new DefaultBindings(provider, discoverer).Initialize(container);
                Infrastructure.DI.Container.InitContainer(container);

                var configure = new Configure(container);
                Instance = configure;
                foreach (var type in discoverer.FindMultiple<ICanConfigure>())
                {
                    ((ICanConfigure)container.Get(type)).Configure(configure);
                }

                new DefaultConventions(container, provider).Initialize();

                configure.Frontend.Initialize(container);
                configure.Events.Initialize(container);
                Thread.CurrentThread.CurrentCulture = configure.Culture;
                Thread.CurrentThread.CurrentUICulture = configure.UICulture;

                foreach (var type in discoverer.FindMultiple<IWantToKnowWhenConfigurationIsDone>())
                {
                    ((IWantToKnowWhenConfigurationIsDone)container.Get(type)).Configured(configure);
                }

                return configure;
            }
        }

        /// <summary>
        /// For a plug-in inside a host program: only the named assemblies are reflected (the host
        /// holds many others), and a configuration already made is kept, not made twice.
        /// </summary>
        public static Configure DiscoverAndConfigureSafely(IEnumerable<string> assembliesToReflect, IEnumerable<ICanProvideAssemblies> assemblyProviders)
        {
            lock (ConfigureLock)
            {
                return Instance ?? DiscoverAndConfigure(a => a.Include(assembliesToReflect.ToArray()), assemblyProviders);
            }
        }
    }

    /// <summary>
    /// The frontend part of the configuration: the target (the desktop one) set by a configurator,
    /// initialized with the container.
    /// </summary>
    public class FrontendConfiguration : IFrontendConfiguration
    {
        public IFrontendTargetConfiguration Target { get; set; }

        public void Initialize(IContainer container)
        {
            (Target as IConfigurationElement)?.Initialize(container);
        }
    }
}
