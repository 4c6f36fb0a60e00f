/*
 * Runs the Excel export of the selected export definition. ExecuteCore resolves ExcelExportService
 * from the global container and builds a progress dialog view with a view model around it. The
 * view model then runs the export.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.ExcelExport.ViewModels;
using Domain;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Languages;
using Infrastructure.Notification;
using Integration.Office;
using Integration.Office.ExcelExport.ExcelColumns;

namespace Desktop.Common.ExcelExport.Commands
{
    internal class ExportToExcelCommand : DesktopCommand
    {
        private readonly IDataSourceSelectionProvider selection;

        public ExportToExcelCommand(Mediator scope, IDataSourceSelectionProvider selection) : base(scope)
        {
            this.selection = selection;
        }

        public override string Title => Language.GetLang("LANG_EXPORT_TO_EXCEL");

        protected override bool CanExecuteCore(object parameter)
        {
            return selection.Export != null;
        }

        protected override void ExecuteCore(object parameter)
        {
            var export = selection.Export;
            // Repeats the CanExecuteCore check, since the selection can change between that check
            // and execution.
            if (export == null)
            {
                return;
            }

            // The progress view is created with a null argument and handed to the view model,
            // which receives the export through Run.
            var view = new ExcelExportProgressDialogView(null);
            var service = Container.Instance.Get<ExcelExportService>();
            var viewModel = new ExcelExportProgressDialogViewModel(view, service);

            viewModel.Run(export);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return DesktopCommand.EmptyPermissionChecks;
        }
    }
}
