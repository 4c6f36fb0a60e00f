/*
 * Creates Excel export folders through the shared new-folder flow. It supplies a factory for
 * ExcelExportLevel and saves through the level service.
 */
using Desktop.Common.Commands;
using Domain;
using Domain.Services.Reports;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;

namespace Desktop.Reports.Commands.ContextMenuItemsCommands
{
    public class NewExcelExportFolderCommand : NewFolderCommandBase<ExcelExportLevel, Domain.ExcelExport>
    {
        private readonly IExcelExportLevelService excelExportLevelService;

        public NewExcelExportFolderCommand(Mediator scope, IMessageBoxService messageBoxService,
            IExcelExportLevelService excelExportLevelService) : base(scope, messageBoxService)
        {
            this.excelExportLevelService = excelExportLevelService;
        }

        protected override ExcelExportLevel CreateLevel()
        {
            // The new folder is named with the command's localized title, so it starts out
            // carrying the new-folder text.
            return new ExcelExportLevel {Name = Title};
        }

        protected override bool Save(ExcelExportLevel level)
        {
            // The boolean result decides whether the base shows an error or announces the new
            // folder.
            return excelExportLevelService.Save(level);
        }
    }
}
