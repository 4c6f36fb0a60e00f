/*
 * Wraps a plain Action in a desktop command that has a fixed title and requires one permission
 * check.
 */
using System;
using System.Collections.Generic;
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.Commands
{
    public class DelegateDesktopCommand : DesktopCommand
    {
        private readonly Action action;
        private readonly IStaticPermissionCheck permissionCheck;

        public DelegateDesktopCommand(Mediator scope, string title, Action action, IStaticPermissionCheck permissionCheck) : base(scope)
        {
            this.action = action;
            this.permissionCheck = permissionCheck;
            // Title is a getter-only property, so the value given here never changes.
            Title = title;
        }

        public override string Title { get; }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // Each call builds a new list that holds just the one check passed to the constructor.
            return new List<IStaticPermissionCheck> {permissionCheck};
        }


        protected override void ExecuteCore(object parameter)
        {
            action.Invoke();
        }
    }
}
