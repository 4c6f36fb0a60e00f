/*
 * Supplies the add-favorite title and icon for the PDF favorite logic in PdfFavoriteCommandBase.
 * It passes every dependency through unchanged.
 */
using Desktop.Common.Commands;
using Domain.Services.Reports;
using Frontend.Infrastructure.Notification;
using Desktop.Reports.ReportViewModels;
using Languages;
using Domain;

namespace Desktop.Reports.Toolbar.ToolbarCommands
{
    public class AddPdfFavoriteCommand : PdfFavoriteCommandBase
    {
        /// <summary>
        /// The title is looked up once, when the command is constructed, not on each read.
        /// </summary>
        public override string Title { get; } = Language.GetLang("LANG_ADD_FAVORITE");
        public override string Icon { get; } = "AddFavoriteIcon";

        public AddPdfFavoriteCommand(Mediator scope, IPdfReportFavoriteService pdfReportFavoriteService,
            IReportRepository reportRepository, IUserIdentity userIdentity, IUserPermission userPermission)
            : base(scope, pdfReportFavoriteService, reportRepository, userIdentity, userPermission)
        {
        }
    }
}
