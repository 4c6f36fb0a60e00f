/*
 * Exposes the same report menu under the ISystemReportMenuItemsProvider interface. It adds no
 * behavior of its own and passes all its dependencies straight to ArticleReportMenuItemProvider,
 * so the reports and submenus it produces are identical.
 */
namespace Desktop.Articles.Reports
{
    using Desktop.Common.Reports;

    using Domain;
    using Domain.Services.Reports;
    using Frontend.Infrastructure.Notification;

    internal class SystemReportMenuItemsProvider : ArticleReportMenuItemProvider, ISystemReportMenuItemsProvider
    {
        public SystemReportMenuItemsProvider(
            Mediator scope, 
            IArticleReports reportRepository, 
            IReportGenerator reportGenerator, 
            IShowReportOptionWindow showOptionWindow, 
            IUserIdentity userIdentity, 
            IUserPermission userPermission)
            : base(scope, reportRepository, reportGenerator, showOptionWindow, userIdentity, userPermission)
        {
        }
    }
}
