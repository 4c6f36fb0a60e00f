/*
 * Handles login for the add-on through a lazily created singleton. The public Login first checks
 * FIPS requirements, then the private Login shows a modal login dialog. It accepts the chosen
 * project only if the user can at least see rooms, makes it the current project, updates menus,
 * registers item property mappers and raises LoginChanged. An update check follows; when a newer
 * version is reported, the user is told and the warmup step is skipped. IsLoggedIn is simply
 * whether a current project is set.
 */
using System;
using AddIns.Frontend.WPF.Panel;
using AddIns.Updates;
using Desktop.Common;
using Desktop.Common.Updates;
using Domain;
using Frontend.Infrastructure.DI;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.Modules;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.TypeDiscovery;
using Languages;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.Configuration;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Services;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;

namespace Torvoza.Galtenix.ArchiCAD
{
    using Language = Languages.Language;
    internal sealed class ArchicadLoginProvider : ILoginProvider
    {
        private static readonly Lazy<ArchicadLoginProvider> Lazy
            = new Lazy<ArchicadLoginProvider>(() => new ArchicadLoginProvider());

        private ArchicadLoginProvider()
        {
        }

        /// <summary>
        /// Event wich is raised after an successfull login
        /// </summary>
        public event EventHandler<LoggedInChangedEventArgs> LoginChanged;

        public static ArchicadLoginProvider Instance => Lazy.Value;

        /// <summary>
        /// Is a user already logged in
        /// </summary>
        public bool IsLoggedIn => ProjectBase.CurrentInstance != null;

        /// <summary>
        /// Only here for the interface implementation
        /// </summary>
        /// <param name="modeless"></param>
        /// <returns></returns>
        public bool Login(bool modeless = true)
        {
            if (FIPSComplianceChecker.IsBlockedByFipsRequirements())
            {
                return false;
            }

            // Resolves to the private parameterless Login, not back to this method, because C#
            // prefers the overload that needs no default argument; modeless is not used.
            return Login();
        }

        /// <summary>
        /// Invoked in an operation callback and already protected against native code
        /// Therefore we dont need to wrap Login in another exceptionprotection call
        /// </summary>
        /// <returns></returns>
        public bool EnsureLoggedIn()
            => IsLoggedIn || Login();

        /// <summary>
        /// Every discovered module that needs item property mappers registers against the same
        /// factory instance taken from the container.
        /// </summary>
        private static void RegisterItemPropertyMappers()
        {
            var itemPropertyMapperFactory = Container.Instance.Get<IItemPropertyMapperFactory>();

            Container.Instance.Get<IInstancesOf<INeedToRegisterItemPropertyMappers>>()
                .ForEach(module => module.RegisterWithItemPropertyMapperFactory(itemPropertyMapperFactory));
        }

        /// <summary>
        /// Any exception from the update check yields false, so a failing check never blocks login.
        /// The updater is given an empty string array.
        /// </summary>
        private static bool CheckForUpdate(string version)
        {
            var client = new UpdateChecker(new ReleaseParser(new ReleaseClient()), new AddinUpdater(new string[0]));

            try
            {
                return client.NewVersionAvailable(version);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool Login()
            => DotNetDispatcher.ExecuteSafely(() =>
               {
                   var loginVm = new LoginViewModel("ArchiCADAddOn", new PluginProjectBuilder(), new MessageBoxService());

                   var dialog = new LoginWindow();

                   DialogHelper.StaticShowModalDialog(dialog, loginVm);

                   var project = loginVm.GetSelectedProject();
                   // A null project leaves ProjectBase.CurrentInstance untouched and reports
                   // failure.
                   if (project == null)
                       return false;

                   if (project.CurrentUser.RoomRights == PermissionLevel.Hidden)
                   {
                       System.Windows.MessageBox.Show(
                           "You need at least read permission for rooms in order to use the galteNix ArchiCAD addon",
                           "Unable to login",
                           System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                       return false;
                   }

                   // The project is assigned first, so IsLoggedIn is already true when the menu
                   // update and the LoginChanged handlers run.
                   ProjectBase.CurrentInstance = project;
                   Container.Instance.Get<ICanUpdateMenuAfterLogin>().UpdateMenuItemsAfterLogin();
                   RegisterItemPropertyMappers();
                   LoginChanged?.Invoke(this, new LoggedInChangedEventArgs(true));


                   // An outdated version still counts as a successful login; only
                   // ArchicadWarmup.PostLogin is skipped.
                   if (CheckForUpdate(GaltenixInfo.GetFullVersion()))
                   {
                       System.Windows.MessageBox.Show(Language.GetLang("LANG_PLUGIN_VERSION_OUTDATED"));
                       return true;
                   }

                   ArchicadWarmup.PostLogin();

                   return true;
               }, out _);
    }
}
