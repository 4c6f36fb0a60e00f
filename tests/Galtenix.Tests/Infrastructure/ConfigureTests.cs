/*
 * Configure.DiscoverAndConfigure replaces the process-wide container. These tests therefore run in
 * a collection with parallel runs disabled, and each restores the previous container in a finally
 * block. Steps is static because discovery, not the test, creates the configurator, target and
 * listener. It is cleared first so their calls can be checked in order: configurator, then target
 * initialization, then listener. A second discovery run returns the existing configuration.
 * Discovery over assemblies that offer no ICanCreateContainer throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Framework.Configuration;
using Infrastructure.Framework.Execution;
using Infrastructure.TypeDiscovery;
using Ninject;
using Xunit;

namespace Galtenix.Tests.Infrastructure
{
    // The program starts (client, plug-in) with Configure.DiscoverAndConfigure over the
    // assemblies it names: the one ICanCreateContainer makes the container, the configurators set
    // the frontend target, the default convention binds what is left, then the "configuration done" listeners run.
    [Collection(ConfigureCollection.Name)]
    public class ConfigureTests
    {
        /// <summary>
        /// This interface has two implementations, and IInstancesOf&lt;IPlugInPart&gt; must hand
        /// out both.
        /// </summary>
        public interface IPlugInPart
        {
        }

        public class FirstPart : IPlugInPart
        {
        }

        public class SecondPart : IPlugInPart
        {
        }

        public interface IPartRegistry
        {
        }

        /// <summary>
        /// No explicit binding exists, so IPartRegistry reaches PartRegistry by the default
        /// convention, and [Singleton] makes every resolve return one instance.
        /// </summary>
        [Singleton]
        public class PartRegistry : IPartRegistry
        {
        }

        public static readonly List<string> Steps = new List<string>();

        public class TestContainerCreator : ICanCreateContainer
        {
            /// <summary>
            /// Wrapping a fresh StandardKernel keeps this container free of any bindings left by
            /// earlier tests.
            /// </summary>
            public IContainer CreateContainer() => global::Infrastructure.Framework.Ninject.ContainerFactory.Create(new StandardKernel());
        }

        public class TestTarget : IFrontendTargetConfiguration, IConfigurationElement
        {
            public void Initialize(IContainer container)
            {
                Steps.Add("target initialized");
                // Binding the target to itself lets the test check that Get<TestTarget> returns
                // the very instance the configurator created.
                container.Bind<TestTarget>(this);
            }
        }

        public class TestConfigurator : ICanConfigure
        {
            public void Configure(IConfigure configure)
            {
                Steps.Add("configured");
                // Setting the target here is what leads to its Initialize call, logged right after
                // "configured".
                configure.Frontend.Target = new TestTarget();
            }
        }

        public class TestListener : IWantToKnowWhenConfigurationIsDone
        {
            public void Configured(IConfigure configure) => Steps.Add("done");
        }

        [Fact]
        public void Discovery_makes_the_container_runs_the_configurators_and_hands_out_the_parts()
        {
            // The container is process-wide, so it is saved and put back in finally, whatever the
            // test does.
            var previous = global::Infrastructure.DI.Container.Instance;
            try
            {
                Steps.Clear();
                // Including only the test assembly makes TestContainerCreator the single container
                // creator that is found.
                var configure = Configure.DiscoverAndConfigure(a => a.Include("Galtenix.Tests.dll"), new[] { new AppDomainAssemblyProvider() });

                Assert.Same(configure, Configure.Instance);
                Assert.Equal(new[] { "configured", "target initialized", "done" }, Steps);
                // BypassIoC returns the container that DiscoverAndConfigure built.
                Assert.Same(configure.Container, global::Infrastructure.DI.Container.BypassIoC());
                Assert.Same(configure.Frontend.Target, configure.Container.Get<TestTarget>());
                var parts = configure.Container.Get<IInstancesOf<IPlugInPart>>().Select(p => p.GetType()).ToList();
                Assert.Equal(new[] { typeof(FirstPart), typeof(SecondPart) }, parts.OrderBy(t => t.Name));
                // An interface IX that nothing binds goes to its class X by the default convention; a [Singleton] class stays one.
                Assert.Same(configure.Container.Get<IPartRegistry>(), configure.Container.Get<IPartRegistry>());

                // A plug-in started again keeps the configuration it has.
                Assert.Same(configure, Configure.DiscoverAndConfigureSafely(new[] { "Galtenix.Tests.dll" }, new[] { new AppDomainAssemblyProvider() }));
            }
            finally
            {
                global::Infrastructure.DI.Container.InitContainer(previous);
            }
        }

        [Fact]
        public void Assemblies_without_a_container_creator_cannot_be_configured()
        {
            var previous = global::Infrastructure.DI.Container.Instance;
            try
            {
                // Infrastructure.dll alone offers no ICanCreateContainer, so discovery cannot
                // build a container.
                Assert.Throws<InvalidOperationException>(() =>
                    Configure.DiscoverAndConfigure(a => a.Include("Infrastructure.dll"), new[] { new AppDomainAssemblyProvider() }));
            }
            finally
            {
                global::Infrastructure.DI.Container.InitContainer(previous);
            }
        }
    }

    /// <summary>
    /// Tests in this collection never run in parallel, since each one replaces the shared
    /// container.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class ConfigureCollection
    {
        public const string Name = "Configure (process-wide container)";
    }
}
