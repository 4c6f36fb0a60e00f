/*
 * Offers "save as" for an Excel export by publishing a SaveExportAsEvent. The copying itself is
 * left to whatever handles that event. The command is enabled only while an Excel export has focus
 * and exactly one export is selected.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Reports.Events;
using Frontend.Infrastructure.Notification;
using Languages;
using DomainExcelExport = Domain.ExcelExport;

namespace Desktop.Reports.ExcelExport.Commands
{
    public class CopyExcelReportCommand : DesktopCommand
    {
        private readonly IMessenger messenger;
        public override string Title { get; } = Language.GetLang("LANG_SAVE_AS");

        public CopyExcelReportCommand(Mediator scope, IMessenger messenger) : base(scope)
        {
            this.messenger = messenger;
            // These three subscriptions re-evaluate enablement when exports change, the export
            // selection changes or focus moves, because CanExecuteCore reads each of them.
            RefreshCanExecuteWhenItemChange<DomainExcelExport>();
            RefreshCanExecuteWhenSelectionChange<DomainExcelExport>();
            RefreshCanExecuteWhenFocusChange();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;

        protected override bool CanExecuteCore(object parameter)
        {
            if (Scope.Focus.GetFocusedEntityType() != typeof(DomainExcelExport))
                return false;

            // Selecting no export, or several, disables the command.
            return Scope.For<DomainExcelExport>().Selection.Get().Count == 1;
        }

        protected override void ExecuteCore(object parameter)
        {
            messenger.Publish(new SaveExportAsEvent());
        }
    }
}
