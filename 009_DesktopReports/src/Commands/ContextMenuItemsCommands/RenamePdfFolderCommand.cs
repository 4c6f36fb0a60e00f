/*
 * Rename command for ReportLevel folders, wired to the PDF rename handler; the base supplies all
 * behaviour.
 */
using Desktop.Common.Commands;
using Domain;
using Frontend.Infrastructure.Notification;

namespace Desktop.Reports.Commands.ContextMenuItemsCommands
{
    public class RenamePdfFolderCommand : RenameFolderCommandBase<ReportLevel, Report>
    {
        public RenamePdfFolderCommand(Mediator scope, IRenamePdfLevelHandler renamePdfLevelHandler) : base(scope, renamePdfLevelHandler)
        {
        }
    }
}
