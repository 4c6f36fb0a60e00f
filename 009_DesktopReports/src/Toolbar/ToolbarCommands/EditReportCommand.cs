/*
 * Enables editing of a single selected PDF report that is neither built in nor read-only for the
 * current user. Executing it only publishes an EditReportEvent through the messenger. Whatever
 * reacts to that event performs the edit.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Frontend.Infrastructure.Notification;
using Domain;
using Desktop.Reports.Events;
using JetBrains.Annotations;
using Languages;

namespace Desktop.Reports.Toolbar.ToolbarCommands
{
    public class EditReportCommand : DesktopCommand
    {
        private readonly IUserInfo userInfo;
        private readonly IUserPermission userPermission;
        private readonly IMessenger messenger;

        public EditReportCommand([NotNull] Mediator scope, [NotNull] IUserInfo userInfo,
            [NotNull] IUserPermission userPermission, [NotNull] IMessenger messenger)
            : base(scope)
        {
            this.userInfo = userInfo;
            this.userPermission = userPermission;
            this.messenger = messenger;
            // These refresh triggers match DeleteReportCommand's, so both buttons enable and
            // disable on the same changes.
            RefreshCanExecuteWhenItemChange<Report>();
            RefreshCanExecuteWhenSelectionChange<Report>();
            RefreshCanExecuteWhenFocusChange();
        }

        public override string Title => Language.GetLang("LANG_EDIT");

        /// <summary>
        /// No static permission checks apply. Access is decided in CanExecuteCore.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() 
            => new List<IStaticPermissionCheck>();

        protected override bool CanExecuteCore(object parameter)
        {
            if (Scope.Focus.GetFocusedEntityType() != typeof(Report)) return false;
            IReadOnlyCollection<Report> selection = Scope.For<Report>().Selection.Get();
            // Unlike deletion, editing needs exactly one selected report. With zero or several
            // selected, the command is disabled.
            if (selection.Count != 1) return false;
            Report report = selection.Single();
            return !report.BuiltIn && !report.IsReadOnly(userInfo, userPermission);
        }

        protected override void ExecuteCore(object parameter)
        {
            // The event carries no report. Only the published EditReportEvent leaves this command.
            messenger.Publish(new EditReportEvent());
        }
    }
}
