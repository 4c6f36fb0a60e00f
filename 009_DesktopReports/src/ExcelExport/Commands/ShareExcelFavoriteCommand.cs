/*
 * Concrete share command: supplies the localized LANG_SHARE title and passes its dependencies
 * unchanged to SharedExcelFavoriteCommandBase, which holds all enablement and execution logic.
 */
using Desktop.Reports.ReportViewModels;
using Domain;
using Domain.Services.ExcelExports;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Reports.ExcelExport.Commands
{
    public class ShareExcelFavoriteCommand : SharedExcelFavoriteCommandBase
    {

        /// <summary>
        /// The initializer runs once per instance at construction, so the title is not re-read on
        /// each access.
        /// </summary>
        public override string Title { get; } = Language.GetLang("LANG_SHARE");

        public ShareExcelFavoriteCommand(Mediator scope,
            IExcelExportFavoriteService favoriteService,
            IReportRepository reportRepository,
            IUserPermission userPermission,
            IUserIdentity userIdentity) : base(scope, favoriteService, reportRepository, userPermission, userIdentity)
        {
        }
    }
}
