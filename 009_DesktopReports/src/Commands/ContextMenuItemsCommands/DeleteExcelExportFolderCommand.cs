/*
 * Deletes an Excel export folder through the shared delete-folder flow, adding only the storage
 * step, which goes through the level service.
 */
using Desktop.Common.Commands;
using Desktop.Reports.ReportViewModels;
using Domain;
using Domain.Services.Reports;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;

namespace Desktop.Reports.Commands.ContextMenuItemsCommands
{
    public class DeleteExcelExportFolderCommand : DeleteFolderCommandBase<ExcelExportLevel, Domain.ExcelExport>
    {
        private readonly IExcelExportLevelService excelExportLevelService;

        public DeleteExcelExportFolderCommand(Mediator scope, IMessageBoxService messageBoxService,
            IExcelExportLevelService excelExportLevelService) : base(scope, messageBoxService)
        {
            this.excelExportLevelService = excelExportLevelService;
        }
        protected override bool DeleteFolder(ExcelExportLevel excelExportLevel)
        {
            // A null level, as when the node's level isn't an ExcelExportLevel, returns false so
            // the base shows its error. Otherwise the service delete runs as the action given to
            // the scope's Delete.Execute.
            return excelExportLevel != null && Scope.For<ExcelExportLevel>().Delete.Execute(excelExportLevel, rl => excelExportLevelService.Delete(excelExportLevel));
        }
    }
}
