namespace Desktop.Reports.Commands.ContextMenuItemsCommands
{
    /// <summary>
    /// Saves a renamed ReportLevel (bound to RenamePdfLevelHandler).
    /// </summary>
    public interface IRenamePdfLevelHandler : IRenameHandler
    {
    }
}
