/*
 * Shared logic for commands that add the selected Excel export to the current user's favourites;
 * subclasses supply the Icon. It is enabled when an Excel export is focused and selected, is not
 * built-in, and is not already a favourite in the repository. If the selected favourite is shared,
 * the user must also be an admin. Execution either adopts an existing shared favourite for the
 * export into the user's favourites or creates a new one. Both paths go through the scope's Edit
 * or Add operations so listeners refresh.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Reports.ReportViewModels;
using Domain;
using Domain.Services.ExcelExports;
using Frontend.Infrastructure.Notification;

namespace Desktop.Reports.ExcelExport.Commands
{
    public abstract class ExcelFavoriteCommandBase : DesktopCommand, IDesktopIconCommand
    {
        private readonly IExcelExportFavoriteService exportFavoriteService;
        private readonly IUserIdentity userIdentity;
        private readonly IReportRepository reportRepository;
        private readonly IUserPermission userPermission;
        public abstract string Icon { get; }

        public ExcelFavoriteCommandBase(Mediator scope, IExcelExportFavoriteService exportFavoriteService,
            IUserIdentity userIdentity, IReportRepository reportRepository, IUserPermission userPermission) : base(scope)
        {
            this.exportFavoriteService = exportFavoriteService;
            this.userIdentity = userIdentity;
            this.reportRepository = reportRepository;
            this.userPermission = userPermission;

            RefreshCanExecuteWhenItemChange<Domain.ExcelExport>();
            RefreshCanExecuteWhenSelectionChange<Domain.ExcelExport>();
            // Favourite changes also re-check enablement, because CanAddExcelFavorite reads the
            // repository's favourite list and the favourite selection.
            RefreshCanExecuteWhenItemChange<ExcelExportFavorite>();
            RefreshCanExecuteWhenFocusChange();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;

        protected override bool CanExecuteCore(object parameter)
        {
            var excelExport = Scope.For<Domain.ExcelExport>().Selection.Get().FirstOrDefault();
            // The checks run in order and stop at the first failure, so the repository is queried
            // only for a focused, selected, non-built-in export.
            return excelExport != null && !InvalidFocusType() && !IsBuiltInExcelExport(excelExport) &&
                   CanAddExcelFavorite(excelExport);
        }

        protected override void ExecuteCore(object parameter)
        {
            var excelExport = Scope.For<Domain.ExcelExport>().Selection.Get().FirstOrDefault();
            if (excelExport == null) return;

            // If a shared favourite already exists for this export, the first branch reuses it
            // instead of building a new ExcelExportFavorite.
            var sharedExcelExportFavorite = exportFavoriteService.GetSharedByExcelExportId(excelExport.Id);
            if (sharedExcelExportFavorite != null)
            {
                // The service write happens here, before the Edit, and the Edit action only
                // returns the captured result, so the write is not repeated.
                bool updated = exportFavoriteService.AddOrUpdate(sharedExcelExportFavorite, userPermission, userIdentity);
                var addedToUser = exportFavoriteService.GetUserFavoriteByExcelExportId(excelExport.Id, userIdentity);
                // The user's own favourite is looked up after the write and selected, so the Edit
                // notification targets that record and not the shared one.
                Scope.For<ExcelExportFavorite>().Selection.Set(addedToUser);
                Scope.For<ExcelExportFavorite>().Edit.Execute(addedToUser, f => updated);
            }
            else
            {
                // A new favourite carries only the export Id; the service receives the user's
                // permissions and identity as separate arguments.
                var addedExcelExportFavorite = new ExcelExportFavorite {ExportId = excelExport.Id};
                // The service write runs as the Add action, so the Add notification is tied to it.
                Scope.For<ExcelExportFavorite>().Add.Execute(addedExcelExportFavorite,
                    f => exportFavoriteService.AddOrUpdate(f, userPermission, userIdentity));
            }
        }

        private bool IsBuiltInExcelExport(Domain.ExcelExport excelExport)
        {
            return excelExport is BuiltInExcelExport;
        }

        private bool InvalidFocusType()
        {
            return Scope.Focus.GetFocusedEntityType() != typeof(Domain.ExcelExport);
        }

        private bool CanAddExcelFavorite(Domain.ExcelExport excelExport)
        {
            // Example: if a shared favourite is selected and the user is not an admin, this
            // returns false before the repository is asked.
            if (IsSharedFavorite() && !userPermission.IsAdmin)
                return false;

            return !reportRepository.IsFavorite<ExcelExportFavorite>(excelExport.Id);
        }

        private bool IsSharedFavorite()
        {
            var excelExportFavorite = Scope.For<ExcelExportFavorite>().Selection.Get().FirstOrDefault();
            return excelExportFavorite != null && excelExportFavorite.IsShared;
        }
    }
}
