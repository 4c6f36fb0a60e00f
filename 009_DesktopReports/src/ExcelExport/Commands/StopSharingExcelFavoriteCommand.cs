/*
 * Stop-sharing command that supplies only its localized title and its remove icon. All behavior
 * comes from ExcelFavoriteCommandBase, to which its constructor forwards the favorite service,
 * identity, repository and permission unchanged.
 */
using Desktop.Reports.ReportViewModels;
using Domain;
using Domain.Services.ExcelExports;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Reports.ExcelExport.Commands
{
    public class StopSharingExcelFavoriteCommand : ExcelFavoriteCommandBase
    {
        /// <summary>
        /// Both properties are overrides whose initializers run once at construction.
        /// </summary>
        public override string Title { get; } = Language.GetLang("LANG_STOP_SHARING");
        public override string Icon { get; } = "RemoveFavoriteIcon";

        public StopSharingExcelFavoriteCommand(Mediator scope,
            IExcelExportFavoriteService exportFavoriteService,
            IUserIdentity userIdentity,
            IReportRepository reportRepository,
            IUserPermission userPermission) : base(scope, exportFavoriteService, userIdentity, reportRepository, userPermission)
        {
        }
    }
}
