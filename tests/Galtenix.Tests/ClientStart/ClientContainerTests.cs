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
    /// BootStrapper.Run configures the client over DesktopClientConfiguration's list; after its modules and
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
        public void The_client_container_injects_Func_and_Lazy_and_binds_the_services_its_views_and_jobs_take()
        {
            var domain = AppDomain.CreateDomain("client container", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                domain.DoCallBack(BuildAndResolve);
                Assert.Equal(Services.Select(s => s + " -> " + s.Substring(0, s.LastIndexOf('.') + 1) + s.Substring(s.LastIndexOf('.') + 2)),
                    (string[])domain.GetData("bound"));
                Assert.Equal(new[]
                {
                    "CustomSourcesPropertyMapperRegistration", "Func: OpenFileDialogService", "Lazy: OpenFileDialogService",
                    "IContainerNinject -> Container over the kernel", "IItemResolver`2 bound to ItemResolver`2",
                    "IDbItemMapperBuilderFactory bound to DbItemBuilderFactory", "IMultiDbItemPersister`1 bound to MultiDbItemPersister`1",
                    "GetCurrentUserName -> GetCurrentUserName", "IOccurrenceSettingsProvider bound to a method",
                    "ISupportedLanguagesHelper -> SupportedLanguagesHelper",
                }, (string[])domain.GetData("resolved"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void A_perspective_without_a_filter_group_provider_of_its_own_gets_an_empty_one()
        {
            var kernel = new StandardKernel(new client::Galtenix.Client.Configuration.DesktopCommonNinjectModule());
            Assert.Empty(kernel.Get<global::Domain.Services.FilterConditions.Providers.IPerspectiveFilterGroupProvider>().GetFilterConditions());
        }

        /// <summary>
        /// The kernel, made with no FuncModule, injects Func and Lazy (BootStrapper.Run's mapper registrations
        /// take three Func) and binds what the jobs take; where the class takes the logged-in project its binding is read.
        /// Followed in the code, as their binding's module or class does not load here: Domain.IRoomRdsViewFilterManager
        /// (ClientWarmup) and IRoomOccurrences&lt;T&gt; (GlobalEventListener) are bound by RoomNinjectModule; SYVARO.Finishes'
        /// ICopyItemsFrom/To and IReportManager by FinishesWindow.Init before it makes the view model; 062's firm toolbars
        /// take 007's ICreateFirm(Contact)DialogService (Services above).
        /// </summary>
        private static void ResolveJobServices(IKernel kernel, Func<string, Type> find)
        {
            var ninject = kernel.Get(find("Infrastructure.Framework.Ninject.IContainerNinject"));
            var func = (Delegate)kernel.Get(typeof(Func<>).MakeGenericType(find("Desktop.Common.Dialogs.IOpenFileDialogService")));
            var lazy = kernel.Get(typeof(Lazy<>).MakeGenericType(find("Desktop.Common.Dialogs.IOpenFileDialogService")));
            AppDomain.CurrentDomain.SetData("resolved", new[]
            {
                kernel.Get(find("Desktop.Reports.CustomSources.CustomSourcesPropertyMapperRegistration")).GetType().Name,
                "Func: " + func.DynamicInvoke().GetType().Name,
                "Lazy: " + lazy.GetType().GetProperty("Value").GetValue(lazy).GetType().Name,
                "IContainerNinject -> " + ninject.GetType().Name + (ninject.GetType().GetProperty("Kernel").GetValue(ninject) == kernel ? " over the kernel" : ""),
                Describe(kernel, find, "Desktop.Common.Configuration.IItemResolver`2", "Desktop.Rooms.RoomList.RoomContextMenu+EquipmentListSubMenu", "Domain.EquipmentListType"),
                Describe(kernel, find, "Infrastructure.ORM.IDbItemMapperBuilderFactory"),
                Describe(kernel, find, "Infrastructure.ORM.Persistence.IMultiDbItemPersister`1", "Domain.RoomTemplate"),
                Describe(kernel, find, "Domain.Services.GetCurrentUserName"), Describe(kernel, find, "Domain.Services.IOccurrenceSettingsProvider"),
                Describe(kernel, find, "Infrastructure.Helpers.ISupportedLanguagesHelper"),
            });
        }

        private static string Describe(IKernel kernel, Func<string, Type> find, string name, params string[] arguments)
        {
            var service = arguments.Length == 0 ? find(name) : find(name).MakeGenericType(arguments.Select(find).ToArray());
            try
            {
                return service.Name + " -> " + kernel.Get(service).GetType().Name;
            }
            catch (Exception)
            {
            }
            var binding = kernel.GetBindings(service.IsGenericType ? service.GetGenericTypeDefinition() : service).Single();
            return service.Name + " bound to " + (((Type)binding.GetType().GetField("Implementation").GetValue(binding))?.Name ?? "a method");
        }

        private static void BuildAndResolve()
        {
            var rule = new AssembliesConfigurationBuilder();
            rule.Include(client::Galtenix.Client.Warmup.DesktopClientConfiguration.NamesOfAssembliesToReflect);
            var provider = new AssemblyProvider(new ICanProvideAssemblies[] { new AppDomainAssemblyProvider(), new FileSystemAssemblyProvider(new FileSystem()) }, rule);
            var assemblies = System.IO.Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.*").Where(f => f.EndsWith(".dll") || f.EndsWith(".exe"))
                .Select(f => System.Reflection.Assembly.LoadFrom(f)).ToList();
            Type Find(string name) => assemblies.Select(a => a.GetType(name, false)).First(t => t != null);

            // As ContainerCreator (no FuncModule) and Configure.DiscoverAndConfigure make and bind it.
            var kernel = new StandardKernel(Modules.Select(m => (INinjectModule)Activator.CreateInstance(Find(m), true)).ToArray());
            var container = global::Infrastructure.Framework.Ninject.ContainerFactory.Create(kernel);
            new DefaultBindings(provider, new global::Infrastructure.TypeDiscovery.TypeDiscoverer(new Assemblies(provider),
                new global::Infrastructure.TypeDiscovery.TypeFinder(), provider.ContractToImplementorsMap)).Initialize(container);
            new DefaultConventions(container, provider).Initialize();

            // Resolved where this kernel can build the class (IOpenFileDialogService, ISwapArticleMenuItemProvider); the
            // others' constructors take the logged-in project, a WPF-bound type or a binding of the three modules left
            // out, so their binding's class is read.
            AppDomain.CurrentDomain.SetData("bound", Services.Select(Find).Select(s => s.FullName + " -> " + Target(kernel, s)).ToArray());
            try
            {
                ResolveJobServices(kernel, Find);
            }
            catch (Exception e)
            {
                // Mono can't carry this exception out of the domain: its message comes out instead.
                AppDomain.CurrentDomain.SetData("resolved", new[] { e.GetBaseException().Message });
            }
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
