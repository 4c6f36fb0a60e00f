/*
 * Opens the detail dialog for the first selected Excel export. When the user confirms, it saves
 * the view model through the scope's Edit operation so edit listeners are notified. Editing is
 * allowed only for an export that exists, reports IsEditable and is not a BuiltInExcelExport. The
 * view model comes from a Lazy, so the same instance is reused and its ExcelExport and
 * ShowAllProperties are overwritten on each run.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Reports.ExcelExport.ViewModels;
using Desktop.Reports.ExcelExport.Views;
using DomainExcelExport = Domain.ExcelExport;
using Desktop.Common.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Languages;

namespace Desktop.Reports.ExcelExport.Commands
{
    public class EditExcelReportCommand : DesktopCommand
    {
        private readonly IDialogHelper dialogService;
        private readonly System.Lazy<ExcelExportDetailViewModel> vm;
        public override string Title { get; } = Language.GetLang("LANG_EDIT");

        public EditExcelReportCommand(Mediator scope, IDialogHelper dialogService, System.Lazy<ExcelExportDetailViewModel> vm) : base(scope)
        {
            this.dialogService = dialogService;
            this.vm = vm;
            RefreshCanExecuteWhenItemChange<DomainExcelExport>();
            RefreshCanExecuteWhenSelectionChange<DomainExcelExport>();
            RefreshCanExecuteWhenFocusChange();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;

        protected override bool CanExecuteCore(object parameter)
        {
            var export = Scope.For<DomainExcelExport>().Selection.Get().FirstOrDefault();
            // Example: an export that is editable but is a BuiltInExcelExport still returns false
            // because of the type check.
            return export != null && export.IsEditable && !(export is BuiltInExcelExport);
        }

        protected override void ExecuteCore(object parameter)
        {
            var export = Scope.For<DomainExcelExport>().Selection.Get().FirstOrDefault();
            if (export == null) return;

            ExcelExportDetailViewModel viewModel = vm.Value;
            viewModel.ShowAllProperties = true;
            viewModel.ExcelExport = export;
            // On cancel nothing is saved, and the scope sees no Edit.
            if (dialogService.ShowModalWithOkCancelButtons(new ExcelExportDetailView(), viewModel, Language.GetLang("LANG_EDIT"), 950, 660))
            {
                // Save runs as the Edit action, so the edit notification is tied to the save
                // itself rather than to the dialog closing.
                Scope.For<DomainExcelExport>().Edit.Execute(export, excelExport => viewModel.Save());
            }
        }
    }
}
