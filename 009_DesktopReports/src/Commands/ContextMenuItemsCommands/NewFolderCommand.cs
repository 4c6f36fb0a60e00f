/*
 * Creates ReportLevel folders through the shared new-folder flow and saves them with the
 * ReportLevel persister.
 */
using Desktop.Common.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Infrastructure.ORM.Persistence;

namespace Desktop.Reports.Commands.ContextMenuItemsCommands
{
    public class NewFolderCommand : NewFolderCommandBase<ReportLevel, Report>
    {
        private readonly IDbItemPersister<ReportLevel> persister;

        public NewFolderCommand(Mediator scope, IMessageBoxService messageBoxService,
            IDbItemPersister<ReportLevel> persister) : base(scope, messageBoxService)
        {
            this.persister = persister;
        }

        protected override ReportLevel CreateLevel()
        {
            // Named after the localized command title, as in the Excel export variant.
            return new ReportLevel {Name = Title};
        }

        protected override bool Save(ReportLevel level)
        {
            return persister.Save(level);
        }
    }
}
