using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Desktop.Common.Notification;
using Frontend.Infrastructure.Commands;

namespace Desktop.Common.Commands
{
    /// <summary>
    /// A command of the Midafen (SYVARO) module, raised in that module's mediator scope.
    /// </summary>
    public interface IMidafenCommand : ICommand, INotifyPropertyChanged, ICanRaiseCanExecuteChanged
    {
        Mediator Scope { get; }

        string Title { get; }

        StaticPermissionChecks StaticPermissionChecks { get; }
    }

    /// <summary>
    /// Base of the Midafen module's commands: unlike DesktopCommand, subclasses decide CanExecute
    /// and Execute themselves; the static permission checks only decide whether the command's
    /// button is shown. As an IDesktopCommand it goes on the same toolbar buttons.
    /// </summary>
    public abstract class MidafenCommand : CommandBase, IMidafenCommand, IDesktopCommand
    {
        private readonly Lazy<StaticPermissionChecks> staticPermissionChecks;

        protected MidafenCommand(Mediator scope)
        {
            Scope = scope;
            // Lazy, so the virtual GetMinimumPermissions is not called before derived fields are set.
            staticPermissionChecks = new Lazy<StaticPermissionChecks>(() => new StaticPermissionChecks(GetMinimumPermissions() ?? Enumerable.Empty<IStaticPermissionCheck>()));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Mediator Scope { get; }

        /// <summary>
        /// A Midafen command is raised in its module's own scope, not in a perspective's.
        /// </summary>
        Frontend.Infrastructure.Notification.Mediator IDesktopCommand.Scope => null;

        public abstract string Title { get; }

        public StaticPermissionChecks StaticPermissionChecks => staticPermissionChecks.Value;

        protected abstract IEnumerable<IStaticPermissionCheck> GetMinimumPermissions();

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
