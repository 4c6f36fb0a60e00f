/*
 * Registers Ninject bindings for the running client's main window, the current project (as
 * ProjectBase or cast to Project), that project's SQL connection, and the procurement icon
 * provider. The ToMethod bindings read the current instances on each resolution rather than
 * capturing them when Load runs.
 */
using System;
using System.Windows;
using Desktop.Common.Occurrences.Providers;
using Frontend.Infrastructure;
using Infrastructure.Data;
using Ninject.Activation;
using Ninject.Modules;
using SYVARO.Providers;

namespace SYVARO.Configuration
{
    public class Midafen2NinjectModule : NinjectModule
    {
        public override void Load()
        {
            Bind(typeof(Window)).ToMethod(o => GetMainWindow());
            Bind<Torvoza.Galtenix.Classes.ProjectBase>().ToMethod(o => GetProjectBase());
            // The cast throws InvalidCastException if the current project is a ProjectBase that is
            // not a Project.
            Bind<Torvoza.Galtenix.Classes.Project>().ToMethod(o => (Torvoza.Galtenix.Classes.Project) GetProjectBase());
            Bind(typeof(ISqlConnection)).ToMethod(o => GetSqlConnection());
            Bind<IProcurementIconProvider>().To<ProcurementIconProvider>();
        }

        private static Window GetMainWindow()
        {
            // Resolving Window off the UI dispatcher thread throws here, so background code should
            // take a Lazy<Window> and read it later on the UI thread.
            if (!GaltenixClient.Current.Dispatcher.CheckAccess())
            {
                throw new InvalidOperationException(
                        "Trying to get MainWindow from background thread. Verify call, and use Lazy<Window> for deferred access");
            }

            return GaltenixClient.Current.MainWindow;
        }

        private static Torvoza.Galtenix.Classes.ProjectBase GetProjectBase()
        {
            return Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance;
        }

        private static ISqlConnection GetSqlConnection()
        {
            return Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Connection;
        }
    }
}
