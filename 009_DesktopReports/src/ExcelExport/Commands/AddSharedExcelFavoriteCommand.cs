/*
 * Supplies only the localized add-shared-favourite title. All state, enablement and execution come
 * from SharedExcelFavoriteCommandBase, which receives the injected services unchanged.
 */
using Desktop.Reports.ReportViewModels;
using Domain;
using Domain.Services.ExcelExports;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Reports.ExcelExport.Commands
{
    public class AddSharedExcelFavoriteCommand : SharedExcelFavoriteCommandBase
    {
        /// <summary>
        /// Resolved once when the instance is created, not on each read.
        /// </summary>
        public override string Title { get; } = Language.GetLang("LANG_ADD_SHARED_FAVORITE");

        public AddSharedExcelFavoriteCommand(Mediator scope, IExcelExportFavoriteService favoriteService,
            IReportRepository reportRepository, IUserPermission userPermission, IUserIdentity userIdentity)
            : base(scope, favoriteService, reportRepository, userPermission, userIdentity)
        {
        }
    }
}
