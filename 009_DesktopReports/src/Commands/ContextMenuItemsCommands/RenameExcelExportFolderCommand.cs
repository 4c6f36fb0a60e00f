/*
 * Rename command for Excel export folders. All behaviour comes from the base, and the Excel export
 * rename handler saves the new name.
 */
using Desktop.Common.Commands;
using Domain;
using Frontend.Infrastructure.Notification;

namespace Desktop.Reports.Commands.ContextMenuItemsCommands
{
    public class RenameExcelExportFolderCommand : RenameFolderCommandBase<ExcelExportLevel, Domain.ExcelExport>
    {
        public RenameExcelExportFolderCommand(Mediator scope, IRenameExcelExportLevelHandler renameExcelExportLevelHandler) : base(scope, renameExcelExportLevelHandler)
        {
        }
    }
}
