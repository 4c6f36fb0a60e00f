/*
 * Base for desktop commands that must pass three gates before running: static permission checks
 * built once from GetMinimumPermissions, any registered can-execute handlers, and the derived
 * CanExecuteCore. Execute repeats that test, then runs before-handlers, ExecuteCore and
 * after-handlers, in that order. Derived classes register handlers, and subscribe to scope events
 * through the protected helpers, so that CanExecuteChanged is raised when selection, edits,
 * deletes or focus change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Infrastructure.Notification;

namespace Desktop.Common.Commands
{
    public abstract class DesktopCommand : CommandBase, IDesktopCommand
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Shared empty sequence for commands that need no permissions. StaticPermissionChecks
        /// built over it reports true, because All on an empty list is true.
        /// </summary>
        static protected IEnumerable<IStaticPermissionCheck> EmptyPermissionChecks { get; }  = Enumerable.Empty<IStaticPermissionCheck>();

        public abstract string Title { get; }
        public virtual string ContextMenuGestureText { get; protected set; }

        public Mediator Scope { get; }

        /// <summary>
        /// Handlers are kept in registration order. With none registered, each gate passes.
        /// </summary>
        private readonly List<Func<object, bool>> canExecuteFuncs = new List<Func<object, bool>>();
        private readonly List<Func<object, bool>> beforeExecuteFuncs = new List<Func<object, bool>>();
        private readonly List<Action<object>> afterExecuteFuncs = new List<Action<object>>();

        /// <summary>
        /// Lazy, so the abstract GetMinimumPermissions is not called from inside this base
        /// constructor before derived constructors have run. The checks are built on first access
        /// and then kept for the command's lifetime.
        /// </summary>
        private readonly Lazy<StaticPermissionChecks> staticPermissionChecks;

        public StaticPermissionChecks StaticPermissionChecks => this.staticPermissionChecks.Value;

        protected DesktopCommand(Mediator scope)
        {
            Scope = scope;
            this.staticPermissionChecks = new Lazy<StaticPermissionChecks>(() => new StaticPermissionChecks(DoGetMinimumPermissions()));
        }

        protected abstract IEnumerable<IStaticPermissionCheck> GetMinimumPermissions();

        private IEnumerable<IStaticPermissionCheck> DoGetMinimumPermissions()
        {
            var permissions = GetMinimumPermissions();
            // A null result from GetMinimumPermissions is treated as having no requirements.
            return permissions ?? EmptyPermissionChecks;
        }

        public sealed override bool CanExecute(object parameter)
        {
            var result = false;
            // Short-circuiting applies: handlers are asked only when the static permissions pass,
            // and CanExecuteCore runs only when every handler returns true.
            if (StaticPermissionChecks.HasPermissions && canExecuteFuncs.All(func => func(parameter)))
            {
                result = CanExecuteCore(parameter);
            }

            return result;
        }

        public sealed override void Execute(object parameter)
        {
            // Before-handlers run in order and stop at the first one that returns false. That
            // cancels the execution, so neither ExecuteCore nor the after-handlers run.
            if (CanExecute(parameter) && beforeExecuteFuncs.All(func => func(parameter)))
            {
                ExecuteCore(parameter);
                // After-handlers run only when ExecuteCore returns normally; an exception from
                // ExecuteCore skips them.
                afterExecuteFuncs.ForEach(action => action(parameter));
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual bool CanExecuteCore(object parameter)
        {
            return true;
        }

        protected abstract void ExecuteCore(object parameter);

        /// <summary>
        /// Each call to one of these helpers adds another subscription, so calling a helper twice
        /// raises CanExecuteChanged twice per event.
        /// </summary>
        protected void RefreshCanExecuteWhenSelectionChange<TType>()
            where TType : class
        {
            Scope.For<TType>().Selection.Changed.After += selection => RaiseCanExecuteChanged();
        }

        protected void RefreshCanExecuteWhenItemChange<TType>()
            where TType : class
        {
            Scope.For<TType>().Edit.After += selection => RaiseCanExecuteChanged();
            Scope.For<TType>().Delete.After += selection => RaiseCanExecuteChanged();
        }

        protected void RefreshCanExecuteWhenFocusChange()
        {
            Scope.Focus.Changed += e => RaiseCanExecuteChanged();
        }

        protected void RefreshCanExecuteWhen(WeakEvent weakEvent)
        {
            weakEvent += () => RaiseCanExecuteChanged();
        }

        protected void RegisterCanExecuteHandler(Func<object, bool> handler)
        {
            canExecuteFuncs.Add(handler);
        }

        protected void RegisterBeforeExecuteHandler(Func<object, bool> handler)
        {
            beforeExecuteFuncs.Add(handler);
        }

        protected void RegisterAfterExecuteHandler(Action<object> handler)
        {
            afterExecuteFuncs.Add(handler);
        }
    }
}
