namespace Desktop.Reports.Commands.ContextMenuItemsCommands
{
    /// <summary>
    /// Saves a renamed ExcelExportLevel (bound to RenameExcelExportLevelHandler).
    /// </summary>
    public interface IRenameExcelExportLevelHandler : IRenameHandler
    {
    }
}
