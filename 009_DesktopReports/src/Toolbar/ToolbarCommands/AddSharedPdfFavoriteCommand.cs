/*
 * Gives SharedPdfFavoriteCommandBase its localized shared-favorite title. It forwards the base's
 * dependencies, with permission before identity.
 */
using Desktop.Common.Commands;
using Domain.Services.Reports;
using Frontend.Infrastructure.Notification;
using Desktop.Reports.ReportViewModels;
using Languages;
using Domain;

namespace Desktop.Reports.Toolbar.ToolbarCommands
{
    public class AddSharedPdfFavoriteCommand : SharedPdfFavoriteCommandBase
    {
        public override string Title { get; } = Language.GetLang("LANG_ADD_SHARED_FAVORITE");

        public AddSharedPdfFavoriteCommand(Mediator scope, IPdfReportFavoriteService pdfReportFavoriteService,
            IReportRepository reportRepository, IUserPermission userPermission, IUserIdentity userIdentity)
            : base(scope, pdfReportFavoriteService, reportRepository, userPermission, userIdentity)
        {
        }
    }
}
