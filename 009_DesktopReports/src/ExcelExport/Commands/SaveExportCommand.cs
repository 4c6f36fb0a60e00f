/*
 * Enables saving only when an export has focus, exactly one export is selected, and that export is
 * editable and not built in. Executing only publishes a SaveExportEvent through the messenger; the
 * saving itself happens wherever that event is handled.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Reports.Events;
using Domain;
using Frontend.Infrastructure.Notification;

namespace Desktop.Reports.ExcelExport.Commands
{
    public class SaveExportCommand : DesktopCommand
    {
        readonly IMessenger messenger;
        public SaveExportCommand(Mediator scope, IMessenger messenger) : base(scope)
        {
            this.messenger = messenger;

            // CanExecute is refreshed on export item, selection and focus changes, the three
            // inputs it reads.
            RefreshCanExecuteWhenItemChange<Domain.ExcelExport>();
            RefreshCanExecuteWhenSelectionChange<Domain.ExcelExport>();
            RefreshCanExecuteWhenFocusChange();
        }


        public override string Title => Languages.Language.GetLang("LANG_SAVE");

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;

        protected override bool CanExecuteCore(object parameter)
        {
            if (Scope.Focus.GetFocusedEntityType() != typeof(Domain.ExcelExport))
            {
                return false;
            }

            var exports = Scope.For<Domain.ExcelExport>().Selection.Get();
            // Zero or several selected exports disable the command, which also guarantees that
            // Single below finds exactly one element.
            if (exports.Count != 1)
            {
                return false;
            }

            var export = exports.Single();
            return !(export is BuiltInExcelExport) && export.IsEditable;
        }

        protected override void ExecuteCore(object parameter)
        {
            this.messenger.Publish(new SaveExportEvent());
        }
    }
}
