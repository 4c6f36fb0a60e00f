/*
 * Finishes an Excel export folder rename. The base calls Save when the level was modified; this
 * class stores it through the concrete ExcelExportLevelService and then raises the scope's Edit
 * after-event.
 */
using Desktop.Reports.ReportViewModels;
using Domain;
using Domain.Services.Reports;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;

namespace Desktop.Reports.Commands.ContextMenuItemsCommands
{
    public class RenameExcelExportLevelHandler : RenameHandlerBase<ExcelExportLevel>, IRenameExcelExportLevelHandler
    {
        private readonly Mediator scope;
        private readonly ExcelExportLevelService excelExportLevelService;

        public RenameExcelExportLevelHandler(
            Mediator scope, 
            ExcelExportLevelService excelExportLevelService,
            IMessageBoxService messageBoxService) : base(messageBoxService)
        {
            this.scope = scope;
            this.excelExportLevelService = excelExportLevelService;
        }

        protected override bool Save(ExcelExportLevel excelExportLevel)
        {
            // Null, which comes from a level of another type, counts as a failed save.
            return excelExportLevel != null && excelExportLevelService.Save(excelExportLevel);
        }

        protected override void FireAfterAddEvent(ExcelExportLevel excelExportLevel)
        {
            if (excelExportLevel == null)
                return;

            // Despite the method's name, this raises the Edit event rather than Add, since the
            // level already exists.
            scope.For<ExcelExportLevel>().Edit.FireAfter(excelExportLevel);
        }
    }
}
