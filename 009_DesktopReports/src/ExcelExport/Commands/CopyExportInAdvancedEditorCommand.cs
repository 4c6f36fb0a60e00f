/*
 * Copies the single selected Excel export through the report service and opens the copy in the
 * detail dialog with all properties shown. If the user confirms, the view model saves and an Add
 * notification is fired so scope listeners pick up the new export. If the user cancels, the copy
 * is handed to the persister's Delete. The report service and the view model are Lazy, so they are
 * resolved only on first execution, and the view model instance is reused afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Desktop.Common.Commands;
using Desktop.Reports.ExcelExport.ViewModels;
using Desktop.Reports.ExcelExport.Views;
using Domain;
using Domain.Services.ExcelExports;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM.Persistence;
using Languages;
using DomainExcelExport = Domain.ExcelExport;

namespace Desktop.Reports.ExcelExport.Commands
{
    public class CopyExportInAdvancedEditorCommand : DesktopCommand
    {
        private readonly Lazy<IExcelReportService> exportService;
        private readonly Lazy<ExcelExportDetailViewModel> excelExportDetailVm;
        private readonly IDialogHelper dialogService;
        private readonly IDbItemPersisterFactory persisterFactory;

        public override string Title { get; } = Language.GetLang("LANG_SAVE_AS");

        public CopyExportInAdvancedEditorCommand(Mediator scope, Lazy<IExcelReportService> exportService,
            Lazy<ExcelExportDetailViewModel> excelExportDetailVm,
            IDialogHelper dialogService, IDbItemPersisterFactory persisterFactory)
            : base(scope)
        {
            this.exportService = exportService;
            this.excelExportDetailVm = excelExportDetailVm;
            this.dialogService = dialogService;
            this.persisterFactory = persisterFactory;

            RefreshCanExecuteWhenItemChange<DomainExcelExport>();
            RefreshCanExecuteWhenSelectionChange<DomainExcelExport>();
            RefreshCanExecuteWhenFocusChange();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;

        protected override bool CanExecuteCore(object parameter)
        {
            if (Scope.Focus.GetFocusedEntityType() != typeof(DomainExcelExport))
                return false;

            return Scope.For<DomainExcelExport>().Selection.Get().Count == 1;
        }

        protected override void ExecuteCore(object parameter)
        {
            var export = Scope.For<DomainExcelExport>().Selection.Get().FirstOrDefault();
            // Guards against the selection emptying after enablement was last checked.
            if (export == null)
                return;

            // The copy is the object edited, saved or deleted from here on; the selected export
            // itself is never passed to the dialog.
            var copiedExcelExport = exportService.Value.CopyExport(export);

            var vm = excelExportDetailVm.Value;
            // The reused view model is reconfigured on every run, so leftover state from an
            // earlier edit is overwritten here.
            vm.ShowAllProperties = true;
            vm.ExcelExport = copiedExcelExport;
            // Width and height are passed as 0 here, whereas the edit command uses 950 by 660.
            if (dialogService.ShowModalWithOkCancelButtons(new ExcelExportDetailView(), vm, Language.GetLang("LANG_SAVE_AS"), 0, 0))
            {
                vm.Save();
                // Fired only after Save, so listeners receive the stored copy.
                Scope.For<DomainExcelExport>().Add.FireAfter(copiedExcelExport);
            }
            else
            {
                persisterFactory.Get<DomainExcelExport>().Delete(copiedExcelExport);
            }
        }
    }
}
