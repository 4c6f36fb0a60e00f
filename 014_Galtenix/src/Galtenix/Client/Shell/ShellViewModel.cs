/*
 * Backs the shell window. It exposes title, user, project and version text and keeps the content's
 * left margin in step with the sidebar. Before a module switch it pings the database and cancels
 * the switch if the ping fails; after the switch it sets the black bar and the margin. It follows
 * the app updater's messages to show an available update or an error, and it drives the restart
 * for upgrade and the manual download. When the database connection is lost, it shows a dialog
 * that ends the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Desktop.Common.Commands;
using Desktop.Common.Dialogs;
using Desktop.Common.MainViews;
using Desktop.Common.Wcf;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Languages;
using Torvoza.Galtenix.Library;
using Squirrel;
using TaskDialogInterop;

namespace Galtenix.Client.Shell
{
    internal class ShellViewModel : ViewModelBase
    {
        private readonly IProject project;
        private readonly IModuleManager moduleManager;
        private readonly IUser user;
        private readonly IUriComposer uriComposer;
        private readonly Func<IDbToModelWcfService> pluginServiceFactory;
        private readonly IMessageBoxService messageBox;
        private Thickness contentMargin;
        private readonly SqlExecuter sqlExecuter;
        private readonly ISqlConnection sqlConnection;
        private bool hideUpdateError;
        /// <summary>
        /// haveUpdateError is set by an updater Error message. hideUpdateError is set when the user
        /// dismisses the error or opens the manual download, and the next Error resets it.
        /// </summary>
        private bool haveUpdateError;

        public ShellViewModel(IProject project,
            IModuleManager moduleManager,
            IUser user,
            IUriComposer uriComposer,
            Func<IDbToModelWcfService> pluginServiceFactory,
            IMessageBoxService messageBox, 
            ISqlConnection sqlConnection,
            SqlExecuter sqlExecuter)
        {
            this.sqlConnection = sqlConnection;
            this.sqlExecuter = sqlExecuter;
            this.project = project;
            this.moduleManager = moduleManager;
            this.user = user;
            this.uriComposer = uriComposer;
            this.pluginServiceFactory = pluginServiceFactory;
            this.messageBox = messageBox;

            this.moduleManager.ModuleChanged += MainViewChanged;
            this.moduleManager.ModuleChanging += MainViewChanging;
            this.sqlConnection.ConnectionChanged += ConnectionChangedHandler;

            SidebarResizedCommand = new DelegateCommand(args => SetNewMarginIfNotOverlapping((SizeChangedEventArgs)args));
            UpgradeApplicationCommand = new DelegateCommand(RestartApplication);
            ManualUpgradeCommand = new DelegateCommand(DownloadNewVersionManually);
            HideUpdateErrorCommand = new DelegateCommand(HideUpdateError);

            Messenger.GlobalMessenger.SubscribeTo<AppUpdaterProgressMessageEvent>(UpdateUpdaterStatus);
            var query = new AppUpdateQueryUpdateStatusEvent();
            Messenger.GlobalMessenger.Publish(query);
            // The query is published first and then read as a progress message, so the view model
            // starts with whatever status the query holds after publishing, rather than waiting
            // for a later message.
            UpdateUpdaterStatus(query);
        }

        /// <summary>
        /// Static so ContentViewModel can skip the exit confirmation; it is set just before
        /// Shutdown during an upgrade restart.
        /// </summary>
        public static bool ClosingApplicationForUpgrade { get; private set; }

        public string ApplicationTitle => Language.GetLang("LANG_GALTENIX");

        public string UserFullName => this.user.FullName;

        public string UserUsername => this.user.UserName;

        public string VersionInfo => GaltenixInfo.GetInformationalVersion();
        public string ProjectInfo => this.project.Constructor + " - " + this.project.Name;
        public string Database => this.project.DatabaseName;
        public string Server => this.project.ServerName;

        /// <summary>
        /// With Constructor C and Name N, the result is the localized application name, then " [C -
        /// N] ", then the informational version.
        /// </summary>
        public string Title => Language.GetLang("LANG_GALTENIX") + " [" + this.project.Constructor + " - " + this.project.Name + "] " + GaltenixInfo.GetInformationalVersion();

        public DelegateCommand UpgradeApplicationCommand { get; }

        public DelegateCommand ManualUpgradeCommand { get; }

        public DelegateCommand HideUpdateErrorCommand { get; }

        public ICommand SidebarResizedCommand { get; }

        /// <summary>
        /// A plain auto-property; MainViewChanged raises its change notification by hand.
        /// </summary>
        public bool BlackBarVisible { get; set; }

        public bool NewVersionIsAvailable { get; private set; }

        /// <summary>
        /// True only while an update error exists and the user has not hidden it.
        /// </summary>
        public bool ShowNewVersionFailed => this.haveUpdateError && !this.hideUpdateError;

        public string UpdateErrorText { get; private set; }

        public Thickness ContentMargin
        {
            get { return this.contentMargin; }
            set
            {
                this.contentMargin = value;
                Notify(nameof(ContentMargin));
            }
        }

        private void UpdateUpdaterStatus(AppUpdaterProgressMessageEvent o)
        {
            // Status values other than NewVersionAvailable and Error leave every property
            // unchanged.
            if (o.Status == AppUpdaterProgress.NewVersionAvailable)
            {
                this.haveUpdateError = false;
                this.NewVersionIsAvailable = true;
                this.Notify(() => this.NewVersionIsAvailable);
            }
            else if (o.Status == AppUpdaterProgress.Error)
            {
                this.haveUpdateError = true;
                this.hideUpdateError = false;
                // The localized prefix is followed by ": " and the message's display text.
                this.UpdateErrorText = Language.GetLang("LANG_UPDATE_FAILED") + ": " + o.FormatForDisplay();
                this.Notify(() => this.UpdateErrorText);
                this.Notify(() => this.ShowNewVersionFailed);
            }
        }

        private void RestartApplication(object o)
        {
            // Runs on the UI thread. If AskReadyForRestart refuses, it has already warned the user
            // and no restart happens.
            GaltenixClient.Current.Dispatcher.Invoke(async () =>
            {
                if (AskReadyForRestart() == false)
                    return;

                await RestartApplicationAsync();
            });
        }

        private void DownloadNewVersionManually(object obj)
        {
            string url;
            // The download address comes from the language table; the built-in fallback is used
            // only when that key is missing.
            if (!Language.TryGetLang("LANG_APPLICATION_DOWNLOAD_URL", out url))
            {
                url = "http://www.vendor.example/en/download/";
            }

            // UseShellExecute makes the OS open the address with its default handler rather than
            // run it as an executable.
            var info = new ProcessStartInfo {UseShellExecute = true, FileName = url};
            try
            {
                // The returned Process is disposed at once; the update error is hidden only after
                // a successful launch.
                using (Process.Start(info))
                {
                    this.hideUpdateError = true;
                    Notify(() => this.ShowNewVersionFailed);
                }
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                // A launch failure is shown in a message box instead of propagating.
                this.messageBox.Error(ex.Message);
            }
        }

        private void HideUpdateError(object obj)
        {
            this.hideUpdateError = true;
            this.Notify(() => this.ShowNewVersionFailed);
        }

        private async Task RestartApplicationAsync()
        {
            try
            {
                // Squirrel's UpdateManager schedules the app to start again after this process
                // exits, with the running application's URI plus -ignore-other-apps as arguments.
                // The flag is set and Shutdown is called only if scheduling succeeds.
                await UpdateManager.RestartAppWhenExited(null, this.uriComposer.BuildUriFromRunningApplication() + " -ignore-other-apps");
                ClosingApplicationForUpgrade = true;
                Application.Current.Shutdown();
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                // A Win32Exception while scheduling leaves the app running and shows a task dialog
                // with the exception text as expanded info.
                TaskDialog.Show(new TaskDialogOptions
                {
                    Title = Language.GetLang("LANG_ERROR"),
                    MainIcon = VistaTaskDialogIcon.Error,
                    MainInstruction = Language.GetLang("LANG_GROUP_POLICY_ISSUE"),
                    CommonButtons = TaskDialogCommonButtons.OK,
                    ExpandedInfo = ex.Message
                });
            }
        }

        private bool AskReadyForRestart()
        {
            // Obtains a fresh plugin service from the factory on each call and asks it which
            // external apps are still running; an empty list allows the restart.
            IList<string> activeApps = this.pluginServiceFactory.Invoke().GetActiveExternalApps().AsList();
            if (activeApps.Any() == false)
                return true;

            // For example, active apps A and B produce the localized header followed by A and B,
            // each on its own tab-indented line.
            string msg = Language.GetLang("LANG_CLOSE_EXTERNAL_APPLICATIONS_BEFORE_UPDATE") + "\n";
            msg += string.Join("\n", activeApps.Select(name => "\t" + name));
            this.messageBox.Warn(msg, Language.GetLang("LANG_WARNING"));
            return false;
        }

        private void SetNewMarginIfNotOverlapping(SizeChangedEventArgs args)
        {
            // When the current module's sidebar is drawn over the view, a resize leaves the margin
            // as it is. Otherwise the margin follows the sidebar's new width: a width of 200 gives
            // Thickness(200, 0, 0, 0).
            if (this.moduleManager.CurrentModule.OverlapBehavior == SidebarOverlapBehavior.OverTheView)
                return;
            
            ConfigureContentMargin(args.NewSize.Width);
        }

        private void MainViewChanging(ModuleChangingEventArgs moduleChangingEvent)
        {
            // A cancel set by an earlier handler is kept. Otherwise the switch is cancelled when
            // Ping returns false, so no module change happens without a reachable database.
            if (moduleChangingEvent.Cancel)
            {
                return;
            }

            moduleChangingEvent.Cancel = !this.sqlExecuter.Ping();
        }

        private void MainViewChanged(ModuleChangedEventArgs e)
        {
            // Perspective modules hide the black bar; every other module kind shows it.
            this.BlackBarVisible = !(e.NewModule is IPerspectiveModule);
            this.Notify(() => this.BlackBarVisible);

            // A narrow sidebar gives a left margin of 75 and a wide one 360; this is applied even
            // for modules whose sidebar overlaps the view.
            var leftMargin = e.NewModule.SidebarState == SidebarState.Narrow
                                 ? ShellConfiguration.NarrowSidebarWidth
                                 : ShellConfiguration.WideSidebarWidth;

            ConfigureContentMargin(leftMargin);
        }

        private void ConfigureContentMargin(double leftMargin)
        {
            ContentMargin = new Thickness(leftMargin, 0, 0, 0);
        }

        private void ConnectionChangedHandler()
        {
            // Only a lost connection is handled; regaining one does nothing. The dialog is created
            // through the dispatcher so that it runs on the UI thread, and its callback ends the
            // process with exit code 1.
            if (!this.sqlConnection.Connected)
            {
                GaltenixClient.Current.Dispatcher.Invoke(() =>
                {
                    var title = Language.GetLang("LANG_RECONNECT");
                    var msg = Language.GetLang("LANG_LOST_CONNECTION_MESSAGE");
                    var dialog = new GenericMessageDialog(GaltenixClient.Current.MainWindow, title, msg, () => Environment.Exit(1));
                    FadeHelper.Show(() => dialog.ShowDialog(), dialog, dialog.Owner);
                });
            }
        }
    }
}
