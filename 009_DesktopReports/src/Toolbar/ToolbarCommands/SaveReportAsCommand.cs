/*
 * Toolbar command that requests a "save as" by publishing SaveReportAsEvent; the work is done by
 * whatever handles that event. It is enabled only while Report is the focused entity type and
 * exactly one report is selected, and it demands no static permissions.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Desktop.Reports.Events;
using static Languages.Language;

namespace Desktop.Reports.Toolbar.ToolbarCommands
{
    public class SaveReportAsCommand : DesktopCommand
    {
        private readonly IMessenger messenger;

        public SaveReportAsCommand(Mediator scope, IMessenger messenger)
            : base(scope)
        {
            this.messenger = messenger;

            RefreshCanExecuteWhenItemChange<Report>();
            RefreshCanExecuteWhenSelectionChange<Report>();
            RefreshCanExecuteWhenFocusChange();
        }

        public override string Title => GetLang("LANG_SAVE_AS");

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // An empty list means no role is required for this command.
            return new List<IStaticPermissionCheck>();
        }

        protected override bool CanExecuteCore(object parameter)
        {
            if (Scope.Focus.GetFocusedEntityType() != typeof(Report))
                return false;

            // Zero or several selected reports both disable the command.
            return Scope.For<Report>().Selection.Get().Count == 1;
        }

        protected override void ExecuteCore(object parameter)
        {
            messenger.Publish(new SaveReportAsEvent());
        }
    }
}
