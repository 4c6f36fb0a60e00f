/*
 * Runs an Excel export of the selected export definition through a progress dialog. ExecuteCore
 * creates the dialog view and gets ExcelExportService from the DI container. It hands both to
 * ExcelExportProgressDialogViewModel, whose Run method receives the export.
 */
using Desktop.Common.Commands;
using Frontend.Infrastructure.Notification;
using Infrastructure.DI;
using Torvoza.Galtenix.Language;
using System.Collections.Generic;
using SYVARO.ExcelExport.Domain.ExcelExport;
using SYVARO.ExcelExport.ViewModels;

namespace SYVARO.ExcelExport.Commands
{
    internal class ExportToExcelCommand : DesktopCommand
    {
        private readonly IDataSourceSelectionProvider selection;

        public ExportToExcelCommand(Mediator scope, IDataSourceSelectionProvider selection)
            : base(scope)
        {
            this.selection = selection;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_EXPORT_TO_EXCEL"); }
        }

        /// <summary>
        /// Unlike the editing commands, there is no editability or unsaved-edits check here.
        /// </summary>
        protected override bool CanExecuteCore(object parameter)
        {
            return selection.Export != null;
        }

        protected override void ExecuteCore(object parameter)
        {
            var export = selection.Export;

            // Repeats the CanExecute test in case ExecuteCore runs while no export is selected.
            if (export == null)
            {
                return;
            }

            var dialog = new ExcelExportProgressDialogView();
            var exporter = Container.Instance.Get<ExcelExportService>();
            var handler = new ExcelExportProgressDialogViewModel(dialog, exporter);
            handler.Run(export);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
