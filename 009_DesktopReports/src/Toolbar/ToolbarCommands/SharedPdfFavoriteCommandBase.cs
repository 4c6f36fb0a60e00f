/*
 * Shares the selected report's favorite: an existing personal favorite of the user is promoted
 * through AddOrUpdateShared, otherwise a new favorite is created and added as shared. Only admins
 * may run it, and only while Report is focused, a report is selected and the repository has no
 * shared favorite for it yet. CanExecute is recomputed on report, favorite, selection and focus
 * changes.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Desktop.Reports.ReportViewModels;
using Domain.Services.Reports;
using Frontend.Infrastructure.Notification;

namespace Desktop.Reports.Toolbar.ToolbarCommands
{
    public abstract class SharedPdfFavoriteCommandBase : DesktopCommand, IDesktopIconCommand
    {
        private readonly IPdfReportFavoriteService pdfReportFavoriteService;
        private readonly IReportRepository reportRepository;
        private readonly IUserPermission userPermission;
        private readonly IUserIdentity userIdentity;

        public SharedPdfFavoriteCommandBase(
            Mediator scope,
            IPdfReportFavoriteService pdfReportFavoriteService,
            IReportRepository reportRepository,
            IUserPermission userPermission,
            IUserIdentity userIdentity)
            : base(scope)
        {
            this.pdfReportFavoriteService = pdfReportFavoriteService;
            this.reportRepository = reportRepository;
            this.userPermission = userPermission;
            this.userIdentity = userIdentity;

            RefreshCanExecuteWhenItemChange<Report>();
            RefreshCanExecuteWhenSelectionChange<Report>();
            RefreshCanExecuteWhenItemChange<ReportFavorite>();
            RefreshCanExecuteWhenFocusChange();
        }

        /// <summary>
        /// Exposes a fixed icon key used for every derived command.
        /// </summary>
        public string Icon => "AddFavoriteIcon";

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAdminRole(userPermission),
            };
        }

        /// <summary>
        /// Admin status is checked before the selection, so non-admins never trigger the repository
        /// lookup.
        /// </summary>
        protected override bool CanExecuteCore(object parameter)
        {
            return HasSufficientPermissions() && HasValidSelection();
        }

        protected override void ExecuteCore(object parameter)
        {
            var selectedReport = Scope.For<Report>().Selection.Get().FirstOrDefault();
            if (selectedReport == null)
                return;

            // A personal favorite for this report and user decides between updating it and
            // creating a new one.
            var existingFavorite = pdfReportFavoriteService.GetUserFavoriteByReportId(selectedReport.Id, userIdentity);
            if (existingFavorite != null)
            {
                var updated = pdfReportFavoriteService.AddOrUpdateShared(existingFavorite, userPermission, userIdentity);
                // After the update the shared favorite is fetched fresh, made the current
                // selection, and then pushed through Edit with the service result, so the
                // selection is set before the edit runs.
                var newSelection = pdfReportFavoriteService.GetSharedByReportId(selectedReport.Id);
                Scope.For<ReportFavorite>().Selection.Set(newSelection);
                Scope.For<ReportFavorite>().Edit.Execute(newSelection, f => updated);
                return;
            }

            // Only ReportId is set here; the remaining fields are left to AddOrUpdateShared.
            var favorite = new ReportFavorite { ReportId = selectedReport.Id };
            Scope.For<ReportFavorite>().Add.Execute(
                favorite,
                f => pdfReportFavoriteService.AddOrUpdateShared(favorite, userPermission, userIdentity));
        }

        private bool HasSufficientPermissions()
        {
            return userPermission.IsAdmin;
        }

        private bool HasValidSelection()
        {
            var selectedReport = Scope.For<Report>().Selection.Get().FirstOrDefault();
            if (Scope.Focus.GetFocusedEntityType() != typeof(Report) || selectedReport == null)
                return false;

            return CanAddSharedFavorite(selectedReport);
        }

        private bool CanAddSharedFavorite(Report report)
        {
            // A report that already has a shared favorite cannot be shared again, so the command
            // stays disabled.
            return !reportRepository.IsSharedFavorite<ReportFavorite>(report.Id);
        }
    }
}
