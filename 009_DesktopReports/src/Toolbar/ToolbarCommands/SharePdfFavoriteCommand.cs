/*
 * Concrete "Share" command that only supplies a localized title; all behaviour comes from
 * SharedPdfFavoriteCommandBase.
 */
namespace Desktop.Reports.Toolbar.ToolbarCommands
{
    using Domain;
    using Domain.Services.Reports;
    using Frontend.Infrastructure.Notification;
    using ReportViewModels;
    using static Languages.Language;

    public class SharePdfFavoriteCommand : SharedPdfFavoriteCommandBase
    {
        /// <summary>
        /// The initializer calls GetLang once per instance, at construction, not on each read.
        /// </summary>
        public override string Title { get; } = GetLang("LANG_SHARE");

        public SharePdfFavoriteCommand(
            Mediator scope,
            IPdfReportFavoriteService pdfReportFavoriteService,
            IReportRepository reportRepository,
            IUserPermission userPermission,
            IUserIdentity userIdentity)
            : base(scope, pdfReportFavoriteService, reportRepository, userPermission, userIdentity)
        {
        }
    }
}
