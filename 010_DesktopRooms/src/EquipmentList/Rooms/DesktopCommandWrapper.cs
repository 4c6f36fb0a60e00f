/*
 * Adapts any ICommand into a DesktopCommand with a fixed title and optional minimum permissions.
 * It is enabled only when both the base permission logic and the wrapped command allow it, and
 * executing it simply runs the wrapped command.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Frontend.Infrastructure.Notification;
using System.Windows.Input;
using System.Linq;

namespace Desktop.Rooms.EquipmentList.Rooms
{
    public class DesktopCommandWrapper : DesktopCommand
    {
        private readonly ICommand command;
        private readonly IEnumerable<IStaticPermissionCheck> minimumPermissions;

        public override string Title { get; }

        public DesktopCommandWrapper(Mediator scope, string title, ICommand command, IEnumerable<IStaticPermissionCheck> minimumPermissions = null)
            : base(scope)
        {
            this.command = command;
            // A null permission list becomes empty, so GetMinimumPermissions never returns null.
            this.minimumPermissions = minimumPermissions ?? Enumerable.Empty<IStaticPermissionCheck>();
            Title = title;
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return this.minimumPermissions;
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return base.CanExecuteCore(parameter) && command.CanExecute(parameter);
        }

        protected override void ExecuteCore(object parameter)
        {
            command.Execute(parameter);
        }
    }
}
