/*
 * Starts the desktop client and keeps it running until exit. OnStartup attaches a debugger if
 * asked, handles URI activation and creates the updater, and then Start takes over. Start installs
 * the global exception handlers, runs the bootstrapper, waits for login through
 * LegacyAppController, opens the named-pipe services, builds the shell window and binds its keys.
 * Later steps read objects that earlier ones register in Container.Instance, so the order of these
 * calls matters. Every unhandled-error path funnels into ReportUnhandledException, and
 * GetExceptioReporterInformation adds server, database, user and current-module context to each
 * report.
 */
using System;
using System.Threading;
using Galtenix.Client.ErrorHandling;
using Galtenix.Client.GlobalEvents;
using Galtenix.Client.MainViews;
using Galtenix.Client.Shell;
using Galtenix.Client.Warmup;
using Galtenix.Client.WCF;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Events;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Multithreading;
using Frontend.WPF.Services;
using Frontend.WPF.Utils;
using Desktop.Common;
using Desktop.Common.Events;
using Desktop.Common.Files;
using Desktop.Common.MainViews;
using Desktop.Common.Notification;
using Desktop.Common.Occurrences.Providers;
using Desktop.Common.Registry;
using Desktop.Common.ViewModels;
using Desktop.Common.Views;
using Desktop.Common.Wcf;
using Domain;
using Frontend.Infrastructure.Images;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.Framework.Execution;
using Infrastructure.Integration;
using Infrastructure.ORM;
using Languages;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Bitmap = System.Drawing.Bitmap;
using Colors = System.Windows.Media.Colors;
using MessageBox = System.Windows.MessageBox;
using PreloadUi = Galtenix.Client.Warmup.PreloadUi;
using UriRegistration = Desktop.Common.Uri.UriRegistration;
using WindowsApp = System.Windows.Application;

using Action = System.Action;
using DispatcherUnhandledExceptionEventArgs = System.Windows.Threading.DispatcherUnhandledExceptionEventArgs;
using DispatcherUnhandledExceptionEventHandler = System.Windows.Threading.DispatcherUnhandledExceptionEventHandler;
using IDisposable = System.IDisposable;
using UnhandledExceptionEventArgs = System.UnhandledExceptionEventArgs;
using UnhandledExceptionEventHandler = System.UnhandledExceptionEventHandler;
using Environment = System.Environment;
using System.IO;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Linq;
using Desktop.Common.Uri;
using System.ServiceModel;
using Squirrel;

using Frontend.Infrastructure.DI;
using Application = System.Windows.Application;
using EnableThemingInScope = Vulcan.EnableThemingInScope;
using Desktop.Common.GaltenixLog;
using IProject = Domain.IProject;
using Mediator = Frontend.Infrastructure.Notification.Mediator;
using DialogEventListener = Galtenix.Client.GlobalEvents.DialogEventListener;
using GlobalEventListener = Galtenix.Client.GlobalEvents.GlobalEventListener;

namespace Galtenix.Client
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public sealed partial class App : IDisposable
    {

        /// <summary>
        /// Created with the instance and released in Dispose; it is the only member Dispose
        /// releases without a null check, so it is never null there.
        /// </summary>
        private readonly EnableThemingInScope theme = new EnableThemingInScope(true);
        /// <summary>
        /// Created in Start before login and null until then, which is why the exception-report
        /// callback reads it only through null-conditional access.
        /// </summary>
        private LegacyAppController appController;
        private IModuleManager moduleManager;
        private AppUpdater updateManager;
        /// <summary>
        /// Set by OnExit; once true, SetShutdownMode ignores further changes, so startup code that
        /// runs late cannot override the mode that exit is using.
        /// </summary>
        private bool applicationShuttingDown;
        /// <summary>
        /// True only after login succeeds; GetExceptioReporterInformation uses it to decide whether
        /// a nameless report falls back to last-used registry values.
        /// </summary>
        private bool loginComplete;
        /// <summary>
        /// Holds the host from the most recent StartWcfService call.
        /// </summary>
        private ServiceHost wcfServiceHost;
        /// <summary>
        /// Created only when GaltenixInfo.DebugBuild is false, so it can stay null and Dispose
        /// reaches it through null-conditional access.
        /// </summary>
        private BindingErrorListener errorListener;


        /// <summary>
        /// Runs once before App is first used and registers the WPF adapter, so client libraries
        /// can reach the main window, dispatcher and resources without referencing WPF themselves.
        /// </summary>
        static App()
        {
            GaltenixClient.InitializeGaltenixClient(new GaltenixWpfApplication());
        }


        /// <summary>
        /// Filled by CheckUriActivation during OnStartup and read at the end of Start, which
        /// publishes a UriActivationEvent when it is valid.
        /// </summary>
        public ActivationUri ApplicationActivationUri { get; private set; }

        internal AppControllerEventListener ControllerEventListener { get; private set; }
        internal GlobalEventListener EventListener { get; private set; }
        internal DialogEventListener DialogEventListener { get; private set; }


        /// <summary>
        /// updateManager may already be null here because OnExit disposes and clears it, so the
        /// null-conditional call skips it in that case.
        /// </summary>
        public void Dispose()
        {
            theme.Dispose();
            updateManager?.Dispose();
            errorListener?.Dispose();
        }


        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            AttachDebuggerIfRequested();
			//Provide application with information on how to get context informations to include in log
			ReportException.GetReporterInformation = GetExceptioReporterInformation;
            // The URI scheme is registered first and the launch is checked next;
            // CheckUriActivation may end the process before the updater or any UI is created.
            UriRegistration.RegisterApplication();
            CheckUriActivation();

            InitializeUpdateManager();

            // Records the thread that runs OnStartup as the UI thread before Start creates any
            // windows.
            ThreadUtil.UiThreadId = Thread.CurrentThread.ManagedThreadId;

            Start();
        }

        /// <summary>
        /// Queues a PreloadUi window through DispatcherHelper that closes itself from its own
        /// Loaded handler; any exception is swallowed so a failure here never stops startup.
        /// </summary>
        private void PreloadUi()
        {

            DispatcherHelper.InvokeAsync(() =>
            {
                try
                {
                    var preload = new PreloadUi();
                    preload.Loaded += (s, a) => { preload.Close(); };
                    preload.Show();
                }
                catch (System.Exception)
                {
                }
            });
      
        }

        /// <summary>
        /// Raises the shutdown flag first so later SetShutdownMode calls are ignored, disposes and
        /// clears the updater, and detaches the domain handler that Start attaches in non-debug
        /// builds.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            applicationShuttingDown = true;
            updateManager?.Dispose();
            updateManager = null;
            base.OnExit(e);
            AppDomain.CurrentDomain.UnhandledException -= OnCurrentDomainUnhandledException;
        }

        /// <summary>
        /// The Conditional attribute drops calls to this method unless the DEBUG symbol is defined;
        /// when it is active, each log entry is also added to LogHandling.LogQueue.
        /// </summary>
        [Conditional("DEBUG")]
        private static void AttachDebugLogging()
        {
            GaltenixLogger.WriteToLog += log => LogHandling.LogQueue.Add(log);
        }

        private static void SetLoadedPerspective(IContainerGet container)
        {
            var moduleManager = container.Get<IModuleManager>();
            // Picks, among the modules that have a main button, the one with the lowest
            // MainButtonDesiredOrder; with orders 3, 1 and 2 the module with 1 is chosen. First
            // throws if no module has a main button.
            var startModule = moduleManager.Modules.Where(view => view.HasMainButton).OrderBy(view => view.MainButtonDesiredOrder).First();
            moduleManager.SetCurrentModule(startModule);
        }

        /// <summary>
        /// Key bindings should be hooked on MainWindow, but we only have a small set of them.
        /// Keep these on the MainWindow.
        /// </summary>
        private void MapMainWindowKeyBindings(IContainerGet container)
        {
            // Each sidebar button whose module key is not Key.None gets a KeyBinding that runs the
            // button's own command. If MainWindow is still null nothing is bound, so this call
            // must follow CreateMainWindow.
            var buttonsWithKeys = container.Get<ISidebarButtonProvider>().Buttons
                .Where(i => i.Module.KeybindingKey != Key.None);

            // Add a global keybinding to switch perspective / module
            foreach (SidebarButtonViewModel button in buttonsWithKeys)
            {
                var binding = new KeyBinding(button.Command, button.Module.KeybindingKey, button.Module.KeybindingModifiers);
                MainWindow?.InputBindings.Add(binding);
            }
        }

        private static void RegisterPerspectives(IContainerGet container)
        {
            container.Get<ViewRegistration>().RegisterPerspectives();
        }

        private static void RegisterDialogService()
        {
            Frontend.WPF.Dialogs.DialogServiceBase.CommonDialogService = new DialogService();
        }

        private static void SetupMediator()
        {
            // Copies the mappings into a new dictionary; ToDictionary throws if two mappings share
            // a key.
            Mediator.ViewModelMappings = ViewModelMapper.ViewModelMappings.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        }

        private void Start()
        {
            // Subscribed in every build, unlike the handlers below, so unobserved task failures
            // are always reported.
            TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;

            PreloadUi();

            // Avoids interfering in case of debugging exceptions
            if (!GaltenixInfo.DebugBuild())
            {
                // Domain, dispatcher and binding errors all go to HandleUnexpectedException;
                // binding errors are reported with continuation allowed.
                AppDomain.CurrentDomain.UnhandledException += OnCurrentDomainUnhandledException;
                DispatcherUnhandledException += OnDispatcherUnhandledException;
                errorListener = new BindingErrorListener();
                errorListener.ErrorCaught += OnWpfErrorCaught;
            }

            // Profiling begins before BootStrapper.Run, and the pre-login warm-up runs once the
            // bootstrapper has finished.
            CommonWarmUp.StartProfiling();
            var bootstrapper = new BootStrapper();
            bootstrapper.Run();
            ClientWarmUp.PreLogin();

            // Explicit shutdown keeps the process alive while windows opened before the shell
            // close; it switches to OnMainWindowClose once the shell exists.
            SetShutdownMode(ShutdownMode.OnExplicitShutdown);

            Language.SetLocalizationProvider(SingletonLocalizationProviderFactory.CreateCurrentUIThreadProvider());

            // LoginFailedOrUserExited reads this controller's Appdata right after construction. A
            // null value, or a shutdown the dispatcher has already started, ends Start before any
            // main window exists.
            appController = new LegacyAppController(new ClientProjectBuilder());

            if (LoginFailedOrUserExited())
                return;

            loginComplete = true;

            // The plug-in install is attempted only on a 64-bit OS; Install shows or traces its
            // own errors.
            if (Environment.Is64BitOperatingSystem)
            {
                new RevitPluginService(new MessageBoxService()).Install();
            }

            ClientWarmUp.PostLogin();

            // Changes the default for every Control so that tooltips also appear on disabled
            // controls.
            ToolTipService
                .ShowOnDisabledProperty
                .OverrideMetadata(typeof(System.Windows.Controls.Control), new FrameworkPropertyMetadata(true));

            // Installs a dispatcher-backed context on this thread, so continuations that capture
            // it resume on the UI thread.
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext());

            // Event listeners, pipe services and post-login registrations all read
            // Container.Instance, which BootStrapper.Run populated earlier.
            SetupGlobalEventSubscriptions(Container.Instance);
            OpenExternalCommunication(Container.Instance);
            BootStrapper.AfterLogin(Container.Instance);

            RegisterDialogService();
            RegisterPerspectives(Container.Instance);
            // The dialog service and perspectives are registered before the shell window is
            // created.
            CreateMainWindow();

            // From here on, closing the shell ends the application, unless OnExit has already
            // begun.
            SetShutdownMode(ShutdownMode.OnMainWindowClose);


            SetupMediator();
            SetLoadedPerspective(Container.Instance);

            // moduleManager is cached only here, so error reports raised before this point carry
            // no module title.
            moduleManager = Container.Instance.Get<IModuleManager>();
            MapMainWindowKeyBindings(Container.Instance);

            // Both hot-key groups need MainWindow, so they come after CreateMainWindow.
            AddApplicationHotKeys();

            MainWindow.Show();
            // The update check starts after the window is shown and uses the project's
            // UpdateServer preference.
            updateManager.BeginCheckForUpdates(appController.Project.GetPreferenceValue("UpdateServer"));

            // A URI launch is passed to listeners as a UriActivationEvent only after the shell
            // exists.
            if (ApplicationActivationUri.IsValid)
            {
                var uriActivation = new UriActivationEvent
                {
                    Uri = ApplicationActivationUri.Path,
                };
                Messenger.GlobalMessenger.Publish(uriActivation);
            }
        }

        private void AttachDebuggerIfRequested()
        {
            // The match is case-insensitive, so -DEBUG also launches the debugger.
            if (CommandLine.CommandLineHasParameter(CommandLine.Debug))
                Debugger.Launch();
        }

        private void SetShutdownMode(ShutdownMode shutdownMode)
        {
            if (!applicationShuttingDown)
                ShutdownMode = shutdownMode;
        }

        /// <summary>
        /// If the application was started from a URI:
        /// - Shut down the application, if there is another already running (that supports URIs)
        /// - Otherwise use the url host and database exclusively for this application.
        /// </summary>
        private void CheckUriActivation()
        {
            // For a normal launch IsValid is false, and the method returns at once.
            ApplicationActivationUri = UriApplicationLauncher.ActivatedFromUri();

            if (!ApplicationActivationUri.IsValid)
                return;

            // With -ignore-other-apps no running instance is asked, and the URI's host and
            // database are written directly.
            if (CommandLine.CommandLineHasParameter(CommandLine.IgnoreUriOtherRunningApplications))
            {
                LaunchAgainstSpecifiedHostAndDb();
                return;
            }

            // The process exits with code 0 when a running instance accepted the URI or rejected
            // it as invalid. Any other result lets this instance start against the URI's host and
            // database.
            ModelToDbCallResult result = UriApplicationLauncher.TryActivateRunningApplication(ApplicationActivationUri);
            if (result.IsSuccessful || result.ApplicationReportedInvalidUri)
                Environment.Exit(0);
            else
                LaunchAgainstSpecifiedHostAndDb();
        }

        private void LaunchAgainstSpecifiedHostAndDb()
        {
            // Overwrites the stored database and server name, which GetExceptioReporterInformation
            // also reads as last-used values before login.
            Registry.WriteString(Registry.Key.Database, ApplicationActivationUri.Db);
            Registry.WriteString(Registry.Key.ServerName, ApplicationActivationUri.Host);
        }

        private void OpenExternalCommunication(IContainerGet container)
        {
            var project = container.Get<IProject>();
            var serviceProvider = WcfServiceProvider.GetInstance();

            var endPointAddress = "net.pipe://localhost/galteNix/{0}/".FormatWith(project.ServerName + "/" + project.DatabaseName);

            // Opens a shared endpoint for the server and database and one for this project id; id
            // 7 gives the address ending /srv/db1/7 with endpoint name BaseClient7.
            StartWcfService(serviceProvider, endPointAddress, "BaseClient");
            StartWcfService(serviceProvider, endPointAddress + project.Id, "BaseClient" + project.Id);
        }

        private void StartWcfService(WcfServiceProvider serviceProvider, string endPointAddress, string endpointName)
        {
            // Each call replaces wcfServiceHost; if Open fails because the address is in use, this
            // host stays unopened.
            wcfServiceHost = new ServiceHost(serviceProvider, new Uri(endPointAddress));
            wcfServiceHost.AddServiceEndpoint(typeof(IModelToDbWcfProxy), new NetNamedPipeBinding(), endpointName);
            try
            {
                wcfServiceHost.Open();
            }
            catch (AddressAlreadyInUseException)
            {
                // we just keep the first open connection and leave other instances with erroneos logging information.
            }
        }

        private void SetupGlobalEventSubscriptions(IContainerGet container)
        {
            //Hooks for events published via buttons
            ControllerEventListener = new AppControllerEventListener(appController);
            // The listeners are created only after login and kept in properties of App.
            DialogEventListener = new DialogEventListener(
                                        container.Get<IViewFinder>(),
                                        container.Get<GetMainWindow>(),
                                        container.Get<IDbItemBuilderFactory>(),
                                        container.Get<Func<IPerspectiveModule>>(),
                                        container.Get<Func<FileViewModelFactory>>(),
                                        container.Get<Frontend.Infrastructure.IInjectionFactory<IDialogHelper>>());
            EventListener = container.Get<GlobalEventListener>();
        }

        private void AddApplicationHotKeys()
        {
            // Ctrl+Shift+G forces a full garbage collection, and Ctrl+Shift+L opens the log
            // window.
            MainWindow.InputBindings.Add(
                new KeyBinding(
                    new DelegateCommand(o =>
                    {
                        GC.Collect();
                    }), new KeyGesture(Key.G,
                    ModifierKeys.Control | ModifierKeys.Shift)));

            MainWindow.InputBindings.Add(
                new KeyBinding(
                    new DelegateCommand(o =>
                    {
                        ShowLogWindow();
                    }), new KeyGesture(Key.L,
                    ModifierKeys.Control | ModifierKeys.Shift)));
        }

        private void ShowLogWindow()
        {
            // Does nothing while a log window is open, so repeated Ctrl+Shift+L presses show at
            // most one window.
            if (!LogHandling.IsLogWindowOpen)
            {
                var logView = new LogView();
                logView.Show();
            }
        }

        private bool LoginFailedOrUserExited()
        {
            // A null Appdata and a dispatcher shutdown that has already started both count as a
            // failed or abandoned login.
            return appController.Appdata == null || Dispatcher.HasShutdownStarted;
        }

        private void CreateMainWindow()
        {
            MainWindow = new ShellView();
        }

        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // HandleUnexpectedException always returns true, so every dispatcher exception is
            // marked handled and the application keeps running after the report.
            e.Handled = HandleUnexpectedException(e.Exception);
        }

        private void OnCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception; the as cast then passes null, and the
            // report is still made.
            HandleUnexpectedException(e.ExceptionObject as Exception);
        }

        private void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Reports the wrapped inner exception when there is one, then SetObserved marks the
            // task failure as observed.
            HandleUnexpectedException(e.Exception.InnerException ?? e.Exception);
            e.SetObserved();
        }

        private void OnWpfErrorCaught(string message)
        {
            // Binding errors arrive only as text, so they are reported with a null exception and
            // continuation allowed.
            HandleUnexpectedException(null, allowContinuation: true, exceptionMessage: message);
        }

        private bool HandleUnexpectedException(Exception e, bool allowContinuation = false, string exceptionMessage = null)
        {
            // Returns true whatever the report does, which is what marks dispatcher exceptions
            // handled.
            ReportUnhandledException(e, exceptionMessage, allowContinuation);
            return true;
        }

        private void ReportUnhandledException(Exception e, string exceptionMessage, bool allowContinuation)
        {
            var exceptionReportInfo = new ExceptionReportInformation
            {
                OriginalException = e,
                ExceptionMessage = exceptionMessage,
                AllowContinuation = allowContinuation
            };
            ReportException.ReportUnhandledException(exceptionReportInfo);
        }

        private void InitializeUpdateManager()
        {
            // Passes the full command line, program path included, before
            // HandleSquirrelEventsAndExit processes it.
            updateManager = new AppUpdater(Environment.GetCommandLineArgs());
            updateManager.HandleSquirrelEventsAndExit();
        }

        private string SafeGetCurrentModuleAsText()
        {
            // The text stays <No Module> only if building it throws; with no module manager or no
            // module, the null-conditional chain yields just "Module: ".
            var moduleText = "<No Module>";
            try
            {
                moduleText = "Module: " + moduleManager?.CurrentModule?.Title;
            }
            catch (Exception)
            {
                // Not essential
            }
            return moduleText;
        }

        private ExceptionReporterInformation GetExceptioReporterInformation()
        {
            // Every value is read through null-conditional access because reports can be built
            // before login, while appController or its user is still null.
            var exceptionReporterInformation = new ExceptionReporterInformation
            {
                ServerName = appController?.Appdata?.ServerName,
                DatabaseName = appController?.Appdata?.DatabaseName,
                Email = appController?.LoggedInUser?.Email,
                FullName = appController?.LoggedInUser?.FullName,
                UserPermissions = appController?.LoggedInUser?.PermissionsToString,
                ServerVersion = $"PostgreSQL Version: {appController?.Project?.Connection?.ServerInfo?.ServerVersion}",
                ExtraEnvironmentInfo = "galteNix client",
                GetModule = SafeGetCurrentModuleAsText
            };

            // A blank FullName becomes "N/A (username: user1)" when a UserName is known. Before
            // login it is replaced by the registry's last-used user, database and server instead,
            // and after login by a fixed text.
            if (string.IsNullOrWhiteSpace(exceptionReporterInformation.FullName))
            {
                if (!string.IsNullOrWhiteSpace(appController?.LoggedInUser?.UserName))
                {
                    exceptionReporterInformation.FullName = $"N/A (username: {appController?.LoggedInUser?.UserName})";
                }
                else if (!loginComplete)
                {
                    var username = Registry.ReadString(Registry.Key.Username);
                    var database = Registry.ReadString(Registry.Key.Database);
                    var servername= Registry.ReadString(Registry.Key.ServerName);
                    exceptionReporterInformation.FullName = $"Not logged in, last used username: {username}";
                    exceptionReporterInformation.DatabaseName = $"Last used: {database}";
                    exceptionReporterInformation.ServerName = $"Last used: {servername}";

                }
                else
                {
                    exceptionReporterInformation.FullName = "No user information set";
                }
            }

            // A blank email is replaced with a placeholder text so the report never carries an
            // empty email.
            if (string.IsNullOrWhiteSpace(exceptionReporterInformation.Email))
            {
                exceptionReporterInformation.Email = "Email address not set";
            }

            return exceptionReporterInformation;
        }
    }
}
