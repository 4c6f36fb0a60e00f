/*
 * Deletes a ReportLevel folder through the shared delete-folder flow, using the ReportLevel
 * persister as the storage step.
 */
using Desktop.Common.Commands;
using Desktop.Reports.ReportViewModels;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Infrastructure.ORM.Persistence;

namespace Desktop.Reports.Commands.ContextMenuItemsCommands
{
    internal class DeletePdfFolderCommand : DeleteFolderCommandBase<ReportLevel, Report>
    {
        private readonly IDbItemPersister<ReportLevel> persister;

        public DeletePdfFolderCommand(Mediator scope, IMessageBoxService messageBoxService, IDbItemPersister<ReportLevel> persister) : base(scope, messageBoxService)
        {
            this.persister = persister;
        }

        protected override bool DeleteFolder(ReportLevel reportLevel)
        {
            // Null, as when the node's level isn't a ReportLevel, returns false. Otherwise the
            // persister delete runs as the action passed to the scope's Delete.Execute.
            return reportLevel != null && Scope.For<ReportLevel>().Delete.Execute(reportLevel, rl => persister.Delete(rl));
        }
    }
}
