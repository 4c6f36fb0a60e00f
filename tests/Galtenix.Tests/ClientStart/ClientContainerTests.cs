extern alias client;
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Framework.Configuration.Assemblies;
using Infrastructure.Framework.Defaults;
using Infrastructure.Framework.Execution;
using Ninject;
using Ninject.Modules;
using Xunit;

namespace Galtenix.Tests.ClientStart
{
    /// <summary>
    /// D1: BootStrapper.Run configures the client over DesktopClientConfiguration's list; after its modules and
    /// configurators, the default convention binds what they left. Under Mono three of the client's modules
    /// (ArticleNinjectModule, RoomNinjectModule, GaltenixClientNinjectModule) name WPF types in Load, so its
    /// ContainerCreator's kernel is built here from the others, and the scan runs in a domain of its own (it leaves
    /// the WPF-bound types it touches unloadable).
    /// </summary>
    public class ClientContainerTests
    {
        private static readonly string[] Modules =
        {
            "Integration.Components.Configuration.LegacyInfrastructureNinjectModule", "Desktop.Common.Configuration.DomainNinjectModule",
            "Desktop.Ifc.Configuration.ExternalConnectionsNinjectModule", "Desktop.Common.Configuration.DomainServicesNinjectModule",
            "Torvoza.Galtenix.Configuration.DatabaseNinjectModule", "Torvoza.Galtenix.Configuration.SecurityNinjectModule",
            "Torvoza.Galtenix.Configuration.OrmNinjectModule", "Torvoza.Galtenix.Configuration.UtilsNinjectModule",
            "Integration.Ifc.Configuration.IntegrationIfcNinjectModule", "Galtenix.Client.Configuration.IntegrationConceptsNinjectModule",
            "Torvoza.Galtenix.Configuration.Midafen2CsLibraryNinjectModule", "Torvoza.Galtenix.Configuration.CsLibraryNinjectModule",
            "Torvoza.Galtenix.Configuration.SharedCsLibraryModule", "Frontend.WPF.Configuration.FrontendWpfNinjectModule",
            "Galtenix.Client.Configuration.DesktopCommonNinjectModule", "Desktop.Systems.Configuration.SystemNinjectModule",
            "Frontend.Controls.WPF.Configuration.ControlsNinjectModule", "Desktop.Common.Configuration.SharedDesktopCommonNinjectModule",
            "Desktop.Reports.Configuration.ReportsNinjectConfiguration",
        };

        // The services the issue names, with the class each goes to.
        private static readonly string[] Services =
        {
            "Desktop.Common.MainViews.IModuleManager", "Desktop.Common.Files.IFileService", "Galtenix.Client.Shell.Home.IWidgetProvider",
            "Desktop.Common.Firms.Services.ICreateFirmDialogService", "Desktop.Common.Firms.Services.ICreateFirmContactDialogService",
            "Desktop.Common.Perspective.IPerspectiveManager", "Desktop.Common.Dialogs.IOpenFileDialogService",
            "Desktop.Common.Occurrences.Providers.ISwapArticleMenuItemProvider",
        };

        [Fact]
        public void The_client_container_binds_the_services_its_views_take_by_the_default_convention()
        {
            var domain = AppDomain.CreateDomain("client container", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                domain.DoCallBack(BuildAndResolve);
                Assert.Equal(Services.Select(s => s + " -> " + s.Substring(0, s.LastIndexOf('.') + 1) + s.Substring(s.LastIndexOf('.') + 2)),
                    (string[])domain.GetData("bound"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void BuildAndResolve()
        {
            var rule = new AssembliesConfigurationBuilder();
            rule.Include(client::Galtenix.Client.Warmup.DesktopClientConfiguration.NamesOfAssembliesToReflect);
            var provider = new AssemblyProvider(new ICanProvideAssemblies[] { new AppDomainAssemblyProvider(), new FileSystemAssemblyProvider(new FileSystem()) }, rule);
            var assemblies = System.IO.Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.*").Where(f => f.EndsWith(".dll") || f.EndsWith(".exe"))
                .Select(f => System.Reflection.Assembly.LoadFrom(f)).ToList();
            Type Find(string name) => assemblies.Select(a => a.GetType(name, false)).First(t => t != null);

            var kernel = new StandardKernel(Modules.Select(m => (INinjectModule)Activator.CreateInstance(Find(m), true)).ToArray());
            var container = global::Infrastructure.Framework.Ninject.ContainerFactory.Create(kernel);
            new DefaultConventions(container, provider).Initialize();

            // Resolved where this kernel can build the class (IOpenFileDialogService, ISwapArticleMenuItemProvider); the
            // others' constructors take the logged-in project, a WPF-bound type or a binding of the three modules left
            // out, so their binding's class is read.
            AppDomain.CurrentDomain.SetData("bound", Services.Select(Find).Select(s => s.FullName + " -> " + Target(kernel, s)).ToArray());
        }

        private static string Target(IKernel kernel, Type service)
        {
            try
            {
                return kernel.Get(service).GetType().FullName;
            }
            catch (Exception)
            {
                var binding = kernel.GetBindings(service).Single();
                return ((Type)binding.GetType().GetField("Implementation").GetValue(binding)).FullName;
            }
        }
    }
}
