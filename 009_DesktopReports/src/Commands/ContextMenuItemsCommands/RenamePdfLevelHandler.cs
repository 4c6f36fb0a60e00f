/*
 * Finishes a ReportLevel rename. When the base finds the level modified, this class saves it
 * through the concrete ReportLevelService and then raises the scope's Edit after-event.
 */
using Desktop.Reports.ReportViewModels;
using Domain;
using Domain.Services.Reports;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;

namespace Desktop.Reports.Commands.ContextMenuItemsCommands
{
    public class RenamePdfLevelHandler : RenameHandlerBase<ReportLevel>, IRenamePdfLevelHandler
    {
        private readonly Mediator scope;
        private readonly ReportLevelService reportLevelService;

        public RenamePdfLevelHandler(Mediator scope, ReportLevelService reportLevelService,
            IMessageBoxService messageBoxService) : base(messageBoxService)
        {
            this.scope = scope;
            this.reportLevelService = reportLevelService;
        }
        protected override bool Save(ReportLevel reportLevel)
        {
            // Null means the level wasn't a ReportLevel; it counts as a failed save.
            return reportLevel != null && reportLevelService.Save(reportLevel);
        }

        protected override void FireAfterAddEvent(ReportLevel reportLevel)
        {
            // The same null case raises no event.
            if (reportLevel == null)
                return;

            scope.For<ReportLevel>().Edit.FireAfter(reportLevel);
        }
    }
}
