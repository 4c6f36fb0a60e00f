/*
 * Shares the behaviour of commands that add the selected PDF report as a favorite. Derived classes
 * supply the title and icon. The command is enabled only when a report has focus, the report is
 * not already a favorite, and no shared favorite is selected for a non-admin user. Executing
 * either adopts an existing shared favorite for the report or adds a new one. Each path goes
 * through the scope's Edit or Add operation so the change is raised through the scope.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Frontend.Infrastructure.Notification;
using Domain.Services.Reports;
using Domain;
using Desktop.Reports.ReportViewModels;
using JetBrains.Annotations;

namespace Desktop.Reports.Toolbar.ToolbarCommands
{
    public abstract class PdfFavoriteCommandBase : DesktopCommand, IDesktopIconCommand
    {
        private readonly IPdfReportFavoriteService pdfReportFavoriteService;
        private readonly IUserIdentity userIdentity;
        private readonly IReportRepository reportRepository;
        private readonly IUserPermission userPermission;

        /// <summary>
        /// Left abstract so each derived command chooses its icon. AddPdfFavoriteCommand uses
        /// AddFavoriteIcon.
        /// </summary>
        public abstract string Icon { get; }

        public PdfFavoriteCommandBase(
            [NotNull] Mediator scope,
            [NotNull] IPdfReportFavoriteService pdfReportFavoriteService,
            [NotNull] IReportRepository reportRepository,
            [NotNull] IUserIdentity userIdentity,
            [NotNull] IUserPermission userPermission)
            : base(scope)
        {
            this.pdfReportFavoriteService = pdfReportFavoriteService;
            this.userIdentity = userIdentity;
            this.reportRepository = reportRepository;
            this.userPermission = userPermission;

            // Favorite changes are watched as well as report changes. Adding a favorite therefore
            // re-evaluates the enabled state and disables the button.
            RefreshCanExecuteWhenItemChange<Report>();
            RefreshCanExecuteWhenSelectionChange<Report>();
            RefreshCanExecuteWhenItemChange<ReportFavorite>();
            RefreshCanExecuteWhenFocusChange();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
            => DesktopCommand.EmptyPermissionChecks;

        protected override bool CanExecuteCore(object parameter) => HasValidSelection();

        protected override void ExecuteCore(object parameter)
        {
            Report pdfReport = Scope.For<Report>().Selection.Get().FirstOrDefault();
            if (pdfReport == null) return;

            // When a shared favorite already exists for the report, it is added or updated for the
            // user rather than creating a duplicate entry.
            ReportFavorite sharedFavorite = pdfReportFavoriteService.GetSharedByReportId(pdfReport.Id);
            if (sharedFavorite != null)
            {
                // The service call runs here, before the Edit operation. The lambda below only
                // returns this stored result.
                bool updated = pdfReportFavoriteService.AddOrUpdate(sharedFavorite, userPermission, userIdentity);

                ReportFavorite updatedFavorite =
                    pdfReportFavoriteService.GetUserFavoriteByReportId(pdfReport.Id, userIdentity);
                // The user's resulting favorite is looked up again and selected, so the Edit
                // operation and later reads of the selection use it.
                Scope.For<ReportFavorite>().Selection.Set(updatedFavorite);
                Scope.For<ReportFavorite>().Edit.Execute(updatedFavorite, f => updated);
                return;
            }

            // Otherwise a new favorite holding only the report id is created and saved by the
            // service within the scope's Add operation.
            ReportFavorite favorite = new ReportFavorite
                                      {
                                          ReportId = pdfReport.Id
                                      };
            Scope.For<ReportFavorite>()
                .Add.Execute(favorite, f => pdfReportFavoriteService.AddOrUpdate(favorite, userPermission, userIdentity));
        }

        private bool HasValidSelection()
        {
            if (Scope.Focus.GetFocusedEntityType() != typeof(Report)) return false;
            Report report = Scope.For<Report>().Selection.Get().FirstOrDefault();
            return report != null && CanAddFavorite(report);
        }

        private bool CanAddFavorite(Report report)
        {
            // A selected shared favorite blocks non-admins regardless of the report. For example,
            // a non-admin with a shared favorite selected cannot add any report.
            if (IsSharedFavorite() && !userPermission.IsAdmin) return false;
            // A report that is already a favorite disables the command.
            return !reportRepository.IsFavorite<ReportFavorite>(report.Id);
        }

        private bool IsSharedFavorite()
        {
            // Only the first selected favorite is checked, and an empty favorite selection counts
            // as not shared.
            ReportFavorite currentFavorite = Scope.For<ReportFavorite>().Selection.Get().FirstOrDefault();
            return currentFavorite != null && currentFavorite.IsShared;
        }
    }
}
