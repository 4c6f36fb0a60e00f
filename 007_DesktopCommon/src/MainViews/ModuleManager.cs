/*
 * Tracks the registered modules and which one is current. It raises the weak ModuleChanging and
 * ModuleChanged events around a switch and calls the perspective hooks whose Type equals a
 * module's ModuleType at startup, deactivation and activation. A switch is refused, with nothing
 * changed, when a ModuleChanging handler sets Cancel or when the outgoing perspective's selection
 * cannot be cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Perspective;
using Desktop.Common.Perspective.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.Framework.Execution;
using Infrastructure.Notification;
using Infrastructure.TypeDiscovery;
using Languages;
using Mediator = Frontend.Infrastructure.Notification.Mediator;

namespace Desktop.Common.MainViews
{
    [Singleton]
    public class ModuleManager : IModuleManager
    {
        private readonly HashSet<IModule> modules;
        private readonly IEnumerable<IPerspectiveHook> perspectiveHooks;
        private IModule currentModule;

        public ModuleManager(IInstancesOf<IPerspectiveHook> perspectiveHooks)
        {
            ModuleChanging = new WeakEvent<ModuleChangingEventArgs>();
            ModuleChanged = new WeakEvent<ModuleChangedEventArgs>();
            modules = new HashSet<IModule>();
            this.perspectiveHooks = perspectiveHooks.AsList();
        }

        public WeakEvent<ModuleChangedEventArgs> ModuleChanged { get; set; }
        public WeakEvent<ModuleChangingEventArgs> ModuleChanging { get; set; }
        public IModule CurrentModule => currentModule;
        public IEnumerable<IModule> Modules => modules;

        public bool SetCurrentModule(IModule newModule)
        {
            try
            {
                // IModule is an interface, so == compares references. Selecting the current module
                // again returns false without firing events or hooks.
                if (currentModule == newModule)
                {
                    return false;
                }

                var eventArgs = new ModuleChangingEventArgs(currentModule, newModule);
                ModuleChanging?.Fire(eventArgs);
                if (eventArgs.Cancel)
                {
                    return false;
                }

                // The scope is the mediator for the outgoing module's ModuleType. On the first
                // switch currentModule is null, so the Undefined mediator is used.
                var scope = GetMediatorForPerspective(currentModule);
                // By this point ModuleChanging has already fired, so its handlers may have seen a
                // switch that is refused here.
                if (!scope.ForAll().Selection.CanClear())
                {
                    return false;
                }
                // For a null or non-perspective outgoing module, no deactivation hook runs.
                InvokePerspectiveHook(currentModule, hook => hook.OnDeactivate(scope));

                // This must run before currentModule is reassigned, because it reads the outgoing
                // module.
                DeselectPreviousMainViewIfHasMainButton(newModule);

                currentModule = newModule;
                if (currentModule.HasMainButton)
                {
                    currentModule.IsSelected = true;
                }

                // The same args object that went to ModuleChanging is passed to ModuleChanged.
                // Activation hooks run only after ModuleChanged handlers.
                ModuleChanged?.Fire(eventArgs);

                InvokePerspectiveHook(currentModule, hook => hook.OnActivate(GetMediatorForPerspective(currentModule)));

                return true;
            }
            catch (Exception e)
            {
                // Any exception from handlers, hooks or selection is wrapped with a localized
                // message and the target module's title. If the failure comes after the assignment
                // above, currentModule has already switched.
                throw new InvalidOperationException(Language.GetLang("LANG_UNKNOWN_ERROR_PLEASE_RETRY") + Environment.NewLine + "Perspective: '" + newModule.Title + "'", e);
            }
        }

        public void AddModule(IModule module)
        {
            // Adding a module that is already present leaves the set unchanged, but its startup
            // hooks still run again.
            modules.Add(module);
            InvokePerspectiveHook(module, hook => hook.OnStartup(module as IPerspectiveModule));
        }

        public IPerspectiveModule GetPerspectiveModule(ModuleType perspectiveType)
        {
            // Returns null when no registered perspective module has that type.
            return Modules.OfType<IPerspectiveModule>().FirstOrDefault(mainView => mainView.ModuleType == perspectiveType);
        }

        private void DeselectPreviousMainViewIfHasMainButton(IModule value)
        {
            // Returns early when there is no previous module or when the new module has no main
            // button.
            if (currentModule == null || !value.HasMainButton)
            {
                return;
            }

            if (currentModule.IsSelected)
            {
                currentModule.IsSelected = false;
            }
            else
            {
                // Reached when the outgoing module is not selected, for example when leaving a
                // dialog module for perspective B while A is still selected: A is found here and
                // deselected. First throws if no module is selected.
                Modules.First(mv => mv.IsSelected).IsSelected = false;
            }
        }

        private void InvokePerspectiveHook(IModule module, Action<IPerspectiveHook> method)
        {
            var perspectiveView = module as IPerspectiveModule;
            if (perspectiveView == null)
            {
                return;
            }
            // Hooks run in the order they were listed when the manager was constructed.
            perspectiveHooks.Where(hook => hook.Type == perspectiveView.ModuleType).ForEach(h => method.Invoke(h));
        }

        private Mediator GetMediatorForPerspective(IModule module)
        {
            var perspectiveModule = module as IPerspectiveModule;
            // MediatorList.Instance keeps one mediator per ModuleType, so every module of the same
            // type shares a scope.
            return MediatorList.Instance.GetOrAdd(perspectiveModule != null ? perspectiveModule.ModuleType : ModuleType.Undefined);
        }
    }
}
