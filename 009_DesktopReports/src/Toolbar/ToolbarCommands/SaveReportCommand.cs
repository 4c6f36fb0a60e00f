/*
 * Toolbar command that publishes SaveReportEvent for handlers to save the current report. It is
 * enabled only while Report is focused and exactly one report is selected. A built-in report is
 * accepted only when it is not read-only for the current user. No static permissions are demanded.
 */
namespace Desktop.Reports.Toolbar.ToolbarCommands
{
    using System.Collections.Generic;
    using System.Linq;
    using Common.Commands;
    using Domain;
    using Frontend.Infrastructure.Notification;
    using Events;
    using static Languages.Language;

    public class SaveReportCommand : DesktopCommand
    {
        private readonly IUserInfo userInfo;
        private readonly IUserPermission userPermission;
        private readonly IMessenger messenger;

        public SaveReportCommand(Mediator scope, IUserInfo userInfo, IUserPermission userPermission, IMessenger messenger)
            : base(scope)
        {
            this.userInfo = userInfo;
            this.userPermission = userPermission;
            this.messenger = messenger;

            RefreshCanExecuteWhenItemChange<Report>();
            RefreshCanExecuteWhenSelectionChange<Report>();
            RefreshCanExecuteWhenFocusChange();
        }

        public override string Title => GetLang("LANG_SAVE");

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }

        protected override bool CanExecuteCore(object parameter)
        {
            if (Scope.Focus.GetFocusedEntityType() != typeof(Report))
                return false;

            var reportSelections = Scope.For<Report>().Selection.Get();
            // Checking the count first makes the following Single() safe from throwing.
            if (reportSelections.Count != 1)
                return false;

            var reportSelection = reportSelections.Single();
            // A non-built-in report is always savable; a built-in one only when IsReadOnly returns
            // false for this user's info and permissions.
            return !reportSelection.BuiltIn || !reportSelection.IsReadOnly(userInfo, userPermission);
        }

        protected override void ExecuteCore(object parameter)
        {
            messenger.Publish(new SaveReportEvent());
        }
    }
}
