/*
 * Toolbar command for adding an Excel export favorite. Its behaviour comes from
 * ExcelFavoriteCommandBase, and this class only supplies the localized title and the icon key and
 * passes its services through to the base constructor.
 */
using Desktop.Reports.ReportViewModels;
using Domain;
using Domain.Services.ExcelExports;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Reports.ExcelExport.Commands
{
    public class AddExcelFavoriteCommand : ExcelFavoriteCommandBase
    {
        public override string Title { get; } = Language.GetLang("LANG_ADD_FAVORITE");

        public override string Icon { get; } = "AddFavoriteIcon";

        public AddExcelFavoriteCommand(Mediator scope, IExcelExportFavoriteService exportFavoriteService, IUserIdentity userIdentity, IReportRepository reportRepository, IUserPermission userPermission) : base(scope, exportFavoriteService, userIdentity, reportRepository, userPermission)
        {
        }
    }
}
