/*
 * Keeps one main view per module view-configuration type and switches the shell's displayed
 * content when the module manager reports a module change. When the module changes to a different
 * one, the outgoing module's state is saved and, if that module is unloadable, its content is
 * disposed. The cached view for the new module's configuration type is then reused, or built
 * through ContentFactory. A cache-clear message or a flush of the cache saves state and closes
 * cached views, and the close command confirms exit before closing every cached closable view.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Desktop.Common.Dialogs.Legacy;
using Desktop.Common.Events;
using Desktop.Common.MainViews;
using Galtenix.Client.Configuration;
using Galtenix.Client.MainViews.ViewTypes;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Frontend.WPF.Services;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;
using Infrastructure.Caching;
using Infrastructure.Extensions;
using Infrastructure.Helpers;
using Languages;

namespace Galtenix.Client.Shell
{
    internal class ContentViewModel : ViewModelBase
    {
        /// <summary>
        /// Keyed by a module's ViewConfigurationType, not by module instance, so modules that share
        /// a configuration type share one view and its content.
        /// </summary>
        private readonly NamedCache<Type, MainViewAndContent> cachedMainViews = new NamedCache<Type, MainViewAndContent>();
        private readonly ContentFactory contentFactory;
        private readonly MainViewStateSaver mainViewStateSaver;
        private readonly IMessageBoxService messageBoxService;
        private readonly IUserPreferenceService preferenceService;
        /// <summary>
        /// This is a struct, so before the first module change its Module and Content are null; the
        /// setter and MainViewHasChanged both allow for that.
        /// </summary>
        private MainViewAndContent currentMainView;

        public ContentViewModel(IModuleManager moduleManager,
            ContentFactory contentFactory,
            MainViewStateSaver mainViewStateSaver,
            IMessageBoxService messageBoxService,
            IUserPreferenceService preferenceService)
        {
            moduleManager.ThrowIfNull(nameof (moduleManager));
            contentFactory.ThrowIfNull(nameof (contentFactory));

            this.contentFactory = contentFactory;
            this.mainViewStateSaver = mainViewStateSaver;
            this.messageBoxService = messageBoxService;
            this.preferenceService = preferenceService;

            moduleManager.ModuleChanged += MainViewChanged;
            Messenger.GlobalMessenger.SubscribeTo<CacheClearEvent>(ClearCache);

            // A flush of the cache goes through the same save, dispose and close path as a
            // cache-clear message.
            cachedMainViews.Flush += FlushHandler;

            // OnApplicationClosing casts the command argument to CancelEventArgs, so the binding
            // must pass one.
            CloseCommand = new DelegateCommand(args => OnApplicationClosing(args));
        }

        public ICommand CloseCommand { get; }

        public MainViewAndContent CurrentMainView
        {
            get
            {
                return this.currentMainView;
            }
            private set
            {
                // Assigning a view for the module already shown is ignored, so no change
                // notification fires when MainViewChanged reloads the same module.
                if (this.currentMainView.Module != null && this.currentMainView.Module.Equals(value.Module))
                {
                    return;
                }
                this.currentMainView = value;
                this.Notify(nameof(CurrentMainView));
                // UseExtraMargin is derived from the current view, so it is re-notified along with
                // it.
                this.Notify(() => this.UseExtraMargin);
            }
        }

        public bool UseExtraMargin => this.CurrentMainView.NeedsExtraMargin;

        private void OnApplicationClosing(object args)
        {
            var e = (CancelEventArgs)args;

            // Confirmation is skipped when the user's NoConfirmOnExit preference is true (default
            // false) or when ShellViewModel is shutting down for an upgrade. Declining sets
            // e.Cancel and returns, so nothing below runs.
            if (!preferenceService.GetUserPreferenceBool("NoConfirmOnExit", false) && !ShellViewModel.ClosingApplicationForUpgrade)
            {
                if (!this.messageBoxService.Confirm(Language.GetLang("LANG_LONG_QUIT"), Language.GetLang("LANG_QUIT")))
                {
                    e.Cancel = true;
                    return;
                }
            }

            Messenger.GlobalMessenger.Publish(new CloseIfcConnectionEvent());
            ApplicationHelpers.IsShuttingDown = true;
            // ToArray snapshots the cache before views are closed; closing here does not remove
            // any entries.
            foreach (var vm in cachedMainViews.ToArray())
            {
                (vm.Value.Content as IClosableView)?.Close();
            }
        }

        private void UnloadOldMainView()
        {
            (this.CurrentMainView.Content as IDisposable)?.Dispose();
        }

        private void MainViewChanged(ModuleChangedEventArgs e)
        {
            // State is saved only when a different module was shown before; the first change (no
            // current module) and a reselect of the same module both skip it.
            if (MainViewHasChanged(e.NewModule))
            {
                mainViewStateSaver.SaveState(this.currentMainView.Module);
                UnloadOldViewIfNecessary();
            }

            // This runs even when the same module is reselected; the CurrentMainView setter then
            // ignores the result.
            CreateOrLoadMainView(e.NewModule);
        }

        private void UnloadOldViewIfNecessary()
        {
            // Only modules implementing IUnloadableMainView have their content disposed on a
            // switch; the content of other modules stays alive in the cache for reuse.
            if (this.currentMainView.Module is IUnloadableMainView)
            {
                UnloadOldMainView();
            }
        }

        private bool MainViewHasChanged(IModule newModule)
        {
            return this.currentMainView.Module != null && !this.currentMainView.Module.Equals(newModule);
        }

        private void CreateOrLoadMainView(IModule module)
        {
            module.ThrowIfNull(nameof(module));
            Type key = module.ViewConfigurationType;
            // The factory lambda runs only when the cache has no view for that key; its parameter
            // is unused because the module is captured.
            var result = cachedMainViews.GetOrAdd(key, ignore =>
            {
                return CreateMainViewAndContent(module);
            });
            this.CurrentMainView = result;
        }

        private MainViewAndContent CreateMainViewAndContent(IModule module)
        {
            // Starts as an empty default so each case lambda can replace it. The case matching the
            // module's runtime type builds the content through ContentFactory; for perspective
            // modules it uses the panes model's View.
            var newView = new MainViewAndContent();

            new SimpleTypeSwitch()
                .Case<IPerspectiveModule>(() => newView = new MainViewAndContent(module, contentFactory.CreatePerspectiveMainViewContent((IPerspectiveModule)module).View))
                .Case<IVulcanModule>(() => newView = new MainViewAndContent(module, contentFactory.CreateLegacyMainViewContent((IVulcanModule)module)))
                .Case<ICustomModule>(() => newView = new MainViewAndContent(module, contentFactory.CreateCustomViewContent((ICustomModule)module)))
                .Switch(module.GetType(), SimpleTypeSwitchMatchBehavior.AllMustMatch);

            return newView;
        }

        private void ClearCache(CacheClearEvent cacheClearCommand)
        {
            // Acts only when the event's flags include CurrentView; other kinds of cache clear are
            // ignored here.
            if (cacheClearCommand.EventType.HasFlag(CacheClearEventType.CurrentView))
            {
                OnClearCache();
            }
        }

        private void OnClearCache()
        {
            // Every cached view has its state saved and, if its module is unloadable, its content
            // disposed. Only views whose content is an IClosableView are closed and removed, so
            // all other views stay cached.
            foreach (var vm in cachedMainViews.ToArray())
            {
                mainViewStateSaver.SaveState(vm.Value.Module);
                if (vm.Value.Module is IUnloadableMainView)
                {
                    (vm.Value.Content as IDisposable)?.Dispose();
                }

                if (vm.Value.Content is IClosableView closable)
                {
                    closable.Close();
                    cachedMainViews.TryRemove(vm.Key);
                }
            }
        }

        private void FlushHandler(object sender, CancelEventArgs args)
        {
            // Reacts only to this instance's own cache. The args are not inspected, so the flush
            // is never cancelled here.
            if (sender == this.cachedMainViews)
            {
                OnClearCache();
            }
        }
    }

    /// <summary>
    /// Pairs a module with the content built for it; the default value has both members null.
    /// </summary>
    internal struct MainViewAndContent
    {
        public MainViewAndContent(IModule module, IView content)
        {
            this.Module = module;
            this.Content = content;
        }

        public IModule Module { get; }

        public IView Content { get; }

        /// <summary>
        /// Uses an exact type comparison: true only when the module's runtime type is VulcanModule
        /// itself, not a subclass, and false when Module is null.
        /// </summary>
        public bool NeedsExtraMargin => this.Module?.GetType() == typeof (VulcanModule);
    }
}
