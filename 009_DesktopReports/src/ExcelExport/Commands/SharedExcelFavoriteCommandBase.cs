/*
 * Shares the selected Excel export as a favorite, for admins only. Enablement needs admin rights,
 * a focused export that is not built in, and no existing shared favorite for it. If the user
 * already has a personal favorite for the export, the service promotes it through
 * AddOrUpdateShared, and the resulting shared favorite is selected and passed through the scope's
 * Edit operation. Otherwise a new favorite holding only the export id goes through the Add
 * operation to the same service call.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Reports.ReportViewModels;
using Domain;
using Domain.Services.ExcelExports;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Reports.ExcelExport.Commands
{
    public abstract class SharedExcelFavoriteCommandBase : DesktopCommand, IDesktopIconCommand
    {
        readonly IExcelExportFavoriteService favoriteService;
        readonly IReportRepository reportRepository;
        readonly IUserPermission userPermission;
        readonly IUserIdentity userIdentity;

        public SharedExcelFavoriteCommandBase(Mediator scope,
            IExcelExportFavoriteService favoriteService,
            IReportRepository reportRepository,
            IUserPermission userPermission,
            IUserIdentity userIdentity)
            : base(scope)
        {
            this.favoriteService = favoriteService;
            this.reportRepository = reportRepository;
            this.userPermission = userPermission;
            this.userIdentity = userIdentity;
            // Any change to exports, export selection, favorites or focus re-runs CanExecute,
            // because the checks below read these.
            RefreshCanExecuteWhenItemChange<Domain.ExcelExport>();
            RefreshCanExecuteWhenSelectionChange<Domain.ExcelExport>();
            
            RefreshCanExecuteWhenItemChange<Domain.ExcelExportFavorite>();
            
            RefreshCanExecuteWhenFocusChange();
        }

        public string Icon => "AddFavoriteIcon";
        /// <summary>
        /// The admin role is always demanded statically, matching the HasSufficientPermissions
        /// check below.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAdminRole(this.userPermission)
            };
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return HasSufficientPermissions() && HasValidSelection();
        }

        protected override void ExecuteCore(object parameter)
        {
            var selectedExcelExport = Scope.For<Domain.ExcelExport>().Selection.Get().FirstOrDefault();
            if (selectedExcelExport == null)
            {
                return;
            }

            var userExcelFavorite =
                this.favoriteService.GetUserFavoriteByExcelExportId(selectedExcelExport.Id, this.userIdentity);
            // Personal favorite path: it is converted by the service instead of a second favorite
            // being added.
            if (userExcelFavorite != null)
            {
                var updated =
                    this.favoriteService.AddOrUpdateShared(userExcelFavorite, this.userPermission, this.userIdentity);
                // The shared row is re-read and selected before Edit runs, so the edit targets
                // that row while the callback returns what AddOrUpdateShared produced.
                var shared = this.favoriteService.GetSharedByExcelExportId(selectedExcelExport.Id);
                this.Scope.For<ExcelExportFavorite>().Selection.Set(shared);
                this.Scope.For<ExcelExportFavorite>().Edit.Execute(shared,
                    favorite => updated);
                return;
            }

            // Only ExportId is set; every other field keeps its default when the favorite is
            // handed to AddOrUpdateShared.
            var newExcelFavorite = new ExcelExportFavorite { ExportId = selectedExcelExport.Id };
            Scope.For<ExcelExportFavorite>().Add.Execute(newExcelFavorite,
                favorite => this.favoriteService.AddOrUpdateShared(newExcelFavorite, this.userPermission,
                    this.userIdentity));
        }

        bool HasValidSelection()
        {
            var selectedExcelExport = Scope.For<Domain.ExcelExport>().Selection.Get().FirstOrDefault();
            return selectedExcelExport != null && !InvalidFocusType() && !IsBuiltInExcelExport(selectedExcelExport) &&
                   CanAddSharedFavorite(selectedExcelExport);
        }

        bool CanAddSharedFavorite(Domain.ExcelExport excelReport)
        {
            // Prevents sharing twice: once the repository reports a shared favorite for the export
            // id, the command is disabled.
            return !this.reportRepository.IsSharedFavorite<Domain.ExcelExportFavorite>(excelReport.Id);
        }

        bool HasSufficientPermissions()
        {
            return this.userPermission.IsAdmin;
        }

        bool IsBuiltInExcelExport(Domain.ExcelExport excelExport)
        {
            return excelExport is BuiltInExcelExport;
        }

        bool InvalidFocusType()
        {
            return Scope.Focus.GetFocusedEntityType() != typeof(Domain.ExcelExport);
        }
    }
}
