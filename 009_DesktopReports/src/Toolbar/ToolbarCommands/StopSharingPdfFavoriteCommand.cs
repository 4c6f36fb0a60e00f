/*
 * Concrete "Stop sharing" command that sets a localized title and the remove-favorite icon;
 * everything else comes from PdfFavoriteCommandBase, to which all dependencies are passed.
 */
namespace Desktop.Reports.Toolbar.ToolbarCommands
{
    using Domain;
    using Domain.Services.Reports;
    using Frontend.Infrastructure.Notification;
    using ReportViewModels;
    using static Languages.Language;

    public class StopSharingPdfFavoriteCommand : PdfFavoriteCommandBase
    {
        /// <summary>
        /// Both values are fixed when the instance is constructed; GetLang runs once per instance.
        /// </summary>
        public override string Title { get; } = GetLang("LANG_STOP_SHARING");

        public override string Icon { get; } = "RemoveFavoriteIcon";

        public StopSharingPdfFavoriteCommand(
            Mediator scope,
            IPdfReportFavoriteService pdfReportFavoriteService,
            IReportRepository reportRepository,
            IUserIdentity userIdentity,
            IUserPermission userPermission)
            : base(scope, pdfReportFavoriteService, reportRepository, userIdentity, userPermission)
        {
        }
    }
}
