/*
 * Registers Ninject bindings that hand out services taken from the current project. Most of them
 * are lambdas or static methods that read ProjectBase.CurrentInstance when a service is resolved,
 * not when the module loads. Because Ninject's default scope is transient, each resolution returns
 * whatever project is current at that moment. AsyncController and AppSettings are plain
 * type-to-type bindings.
 */
using Desktop.Common.Registry;
using Domain;
using Frontend.WPF.Multithreading;
using Ninject;
using Ninject.Modules;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.MVVM.Multithreading;
using Domain.Services;
using Frontend.WPF.ClientConfiguration;
using IProject = Domain.IProject;
using Infrastructure.Data;

namespace Torvoza.Galtenix.Configuration
{
    public class CsLibraryNinjectModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IRegistryProvider>().ToMethod(GetIRegistryProvider);
            Bind<IAsyncHelper>().To<AsyncController>();
            Bind<IAppSettings>().To<AppSettings>();
            Bind<IItemCache>().ToMethod(GetItemCache);
            // The report settings are the current project's AppData object itself.
            Bind<IReportSettings>().ToMethod(c => ProjectBase.CurrentInstance.AppData);
            // The current project's default priority and owner (the create-occurrence commands); the class is made by Create.
            Bind<IOccurrenceSettingsProvider>().ToMethod(c => Classes.OccurrenceSettingsProvider.Create(ProjectBase.CurrentInstance, c.Kernel.Get<ISqlExecuter>()));
        }

        private static IItemCache GetItemCache(Ninject.Activation.IContext ct)
        {
            return ProjectBase.CurrentInstance.Cache;
        }

        private static IRegistryProvider GetIRegistryProvider(Ninject.Activation.IContext ct)
        {
            // IProject is resolved from the same kernel, so some loaded module must bind IProject,
            // or this resolution fails.
            return new RegistryProvider(ct.Kernel.Get<IProject>());
        }
    }
}
