/*
 * Opens the advanced Excel editor as a modal dialog inside a separate mediator scope, seeded with
 * the currently selected export. A built-in export is copied first, its first data source is
 * updated and saved, and the editor works on that copy. Add, edit and delete notifications from
 * the editor scope are merged into the changeType flags. After the dialog closes, a
 * RefreshExportEvent carrying those flags is published when any of the three change flags is set.
 * When the main selection holds a built-in export, the report tree is reset and the copy is
 * announced as added in the main scope.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.Perspective;
using Desktop.Reports.ExcelExport.ViewModels;
using Desktop.Reports.ExcelExport.Views;
using Desktop.Reports.Events;
using Domain;
using Domain.Services.ExcelExports;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Extensions;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Reports.ExcelExport.Commands
{
    public class OpenAdvancedEditorCommand : DesktopCommand
    {
        private readonly IDialogHelper dialogService;
        private readonly IMessenger messenger;
        private readonly IExcelReportService excelReportService;
        private readonly IDbItemPersisterFactory persisterFactory;
        private readonly IExcelExportDialogViewFactory excelExportDialogViewFactory;

        /// <summary>
        /// The export opened in the editor, which is a copy when the selection was built-in. Change
        /// handlers compare against it by Id, and the main scope is updated with it afterwards.
        /// </summary>
        private Domain.ExcelExport currentExport;
        /// <summary>
        /// Flags are combined with bitwise OR as notifications arrive, so several kinds of change
        /// can be reported together.
        /// </summary>
        private AdvancedEditorChangeType changeType;
        public OpenAdvancedEditorCommand(Mediator scope, IDialogHelper dialogService, IMessenger messenger,
            IExcelReportService excelReportService, IDbItemPersisterFactory persisterFactory, IExcelExportDialogViewFactory excelExportDialogViewFactory)
            : base(scope)
        {
            this.dialogService = dialogService;
            this.messenger = messenger;
            this.excelReportService = excelReportService;
            this.persisterFactory = persisterFactory;
            this.excelExportDialogViewFactory = excelExportDialogViewFactory;
        }

        public override string Title => Language.GetLang("LANG_ADVANCED_EDITOR");

        /// <summary>
        /// Always enabled; with nothing selected, the editor opens without a selected export.
        /// </summary>
        protected override bool CanExecuteCore(object parameter) => true;

        protected override void ExecuteCore(object parameter)
        {
            var export = Scope.For<Domain.ExcelExport>().Selection.Get().FirstOrDefault();

            using (var scopeWindow = new NewMediatorScope("advanced-editor"))
            {
                // Handlers are attached before anything is added to the scope, so the Add fired
                // for a built-in copy below is also recorded as
                // AnotherExportAddedChangedOrDeleted.
                scopeWindow.Scope.For<Domain.ExcelExport>().Add.After += (list) => OnExportAdded();
                scopeWindow.Scope.For<Domain.ExcelExport>().Edit.After += (list) => OnExportChanged(list);
                scopeWindow.Scope.For<Domain.ExcelExport>().Delete.After += (list) => OnExportDeleted(list);

                if (export != null)
                {
                    // Example: selecting a built-in export replaces export with its copy, fires
                    // Add in the editor scope and selects the copy; a normal export is selected as
                    // it is.
                    if (TryCreateCopyWhenBuiltInExcelExport(export, out var copiedExport))
                    {
                        export = copiedExport;
                        scopeWindow.Scope.For<Domain.ExcelExport>().Add.FireAfter(export);
                    }

                    currentExport = export;
                    scopeWindow.Scope.For<Domain.ExcelExport>().Selection.Add(currentExport);
                }

                var excelDialog = excelExportDialogViewFactory.Create();
                // Only a non-null dialog gets the closing hook that lets its view model react to
                // the window closing.
                if (excelDialog != null)
                {
                    var vm = excelDialog.DataContext as ExcelExportDialogViewModel;
                    excelDialog.Closing += (obj, arg) => vm.OnWindowClosing();
                }

                // Blocks until the dialog closes; the using block then disposes the editor scope
                // before the main scope is touched.
                dialogService.ShowModal(excelDialog);
            }

            // Runs after the editor scope is gone and reads the main scope's selection, which
            // still holds the original export.
            UpdateReportTreeSelectionWhenBuiltInExcelExport();
            if (changeType.HasFlag(AdvancedEditorChangeType.CurrentExportChanged) ||
                changeType.HasFlag(AdvancedEditorChangeType.CurrentExportDeleted) ||
                changeType.HasFlag(AdvancedEditorChangeType.AnotherExportAddedChangedOrDeleted))
            {
                messenger.Publish(new RefreshExportEvent(changeType));
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;

        private bool TryCreateCopyWhenBuiltInExcelExport(Domain.ExcelExport sourceExcelExport,
            out Domain.ExcelExport targetExcelExport)
        {
            if (sourceExcelExport is BuiltInExcelExport)
            {
                var excelExportCopy = excelReportService.CopyExport(sourceExcelExport);
                // The null-conditional chain means a copy without pages or data sources skips the
                // data source update but is still returned as the target.
                var dataSource = excelExportCopy?.Pages?.FirstOrDefault()?.DataSources?.FirstOrDefault();
                if (dataSource != null)
                {
                    // The content view model may be absent; the data source is saved either way.
                    var contentVm = CurrentExcelContentViewModelDelegateManager.CurrentInstance();
                    contentVm?.EditDataSourceVm?.UpdateDataSource(dataSource);
                    persisterFactory.Get<ExcelExportDataSource>().Save(dataSource);
                }

                targetExcelExport = excelExportCopy;
                return true;
            }

            targetExcelExport = null;
            return false;
        }

        private void UpdateReportTreeSelectionWhenBuiltInExcelExport()
        {
            var excelExport = Scope.For<Domain.ExcelExport>().Selection.Get().FirstOrDefault();
            if (currentExport != null && excelExport is BuiltInExcelExport)
            {
                // Announces the copy as added in the main scope so listeners there learn of it.
                messenger.Publish(new ResetActiveReportTreeEvent());
                Scope.For<Domain.ExcelExport>().Add.FireAfter(currentExport);
            }
        }

        private void OnExportAdded()
        {
            changeType |= AdvancedEditorChangeType.AnotherExportAddedChangedOrDeleted;
        }

        private void OnExportChanged(IList<Domain.ExcelExport> exports)
        {
            exports.ForEach(export =>
            {
                // Matching is by Id: an edit to the opened export sets CurrentExportChanged, and
                // an edit to any other export sets the general flag.
                if (currentExport != null && currentExport.Id == export.Id)
                    changeType |= AdvancedEditorChangeType.CurrentExportChanged;
                else
                    changeType |= AdvancedEditorChangeType.AnotherExportAddedChangedOrDeleted;
            });
        }

        private void OnExportDeleted(IList<Domain.ExcelExport> exports)
        {
            exports.ForEach(export =>
            {
                // Matching is by Id: deleting the opened export sets CurrentExportDeleted, and
                // deleting any other export sets the general flag.
                if (currentExport != null && currentExport.Id == export.Id)
                    changeType |= AdvancedEditorChangeType.CurrentExportDeleted;
                else
                    changeType |= AdvancedEditorChangeType.AnotherExportAddedChangedOrDeleted;
            });
        }
    }
}
