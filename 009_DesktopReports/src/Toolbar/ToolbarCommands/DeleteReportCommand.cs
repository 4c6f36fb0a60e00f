/*
 * Deletes the selected PDF report after the user confirms, removing its favorite first. The
 * command is enabled only while a report has focus and the selected report is neither built in nor
 * read-only for the current user. The actual removal runs inside the scope's Delete operation,
 * through DeleteReport.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Domain;
using Infrastructure.ORM.Persistence;
using Desktop.Reports.ReportViewModels;
using Domain.Services.Reports;
using JetBrains.Annotations;
using Languages;

namespace Desktop.Reports.Toolbar.ToolbarCommands
{
    public class DeleteReportCommand : DesktopCommand
    {
        private readonly IUserInfo userInfo;
        private readonly IUserPermission userPermission;
        private readonly IMessageBoxService messageBoxService;
        private readonly IDbItemPersister<Report> reportPersister;
        private readonly IReportRepository reportRepository;
        private readonly IPdfReportFavoriteService favoriteService;

        public DeleteReportCommand([NotNull] Mediator scope, [NotNull] IUserInfo userInfo,
            [NotNull] IUserPermission userPermission, [NotNull] IMessageBoxService messageBoxService,
            [NotNull] IDbItemPersister<Report> reportPersister, [NotNull] IReportRepository reportRepository,
            [NotNull] IPdfReportFavoriteService favoriteService)
            : base(scope)
        {
            this.userInfo = userInfo;
            this.userPermission = userPermission;
            this.messageBoxService = messageBoxService;
            this.reportPersister = reportPersister;
            this.reportRepository = reportRepository;
            this.favoriteService = favoriteService;

            // These registrations re-evaluate CanExecuteCore when a report changes, the report
            // selection changes or focus moves. This keeps the button's enabled state current.
            RefreshCanExecuteWhenItemChange<Report>();
            RefreshCanExecuteWhenSelectionChange<Report>();
            RefreshCanExecuteWhenFocusChange();
        }

        public override string Title => Language.GetLang("LANG_DELETE");

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() 
            => DesktopCommand.EmptyPermissionChecks;

        protected override bool CanExecuteCore(object parameter)
        {
            // Focus is checked first, so a report left selected while another entity type has
            // focus does not enable deletion.
            if (Scope.Focus.GetFocusedEntityType() != typeof(Report)) return false;
            // Only the first selected report is considered, even if several are selected.
            Report selectedReport = Scope.For<Report>().Selection.Get().FirstOrDefault();
            if (selectedReport == null) return false;
            return !selectedReport.BuiltIn && !selectedReport.IsReadOnly(userInfo, userPermission);
        }

        protected override void ExecuteCore(object parameter)
        {
            Report selectedReport = Scope.For<Report>().Selection.Get().FirstOrDefault();
            if (selectedReport == null) return;
            // Declining the confirmation returns before anything is changed.
            if (!messageBoxService.Confirm(
                Language.GetLang("LANG_CONFIRM_DELETE_REPORT", selectedReport.Name), Language.GetLang("LANG_DELETE_REPORT")))
                return;

            // DeleteReport is passed as the operation, so the favorite and report removal happen
            // within the scope's Delete handling of the selected report.
            Scope.For<Report>().Delete.Execute(selectedReport, report => DeleteReport(selectedReport));
        }

        /// <summary>
        /// Returns false, and leaves the report in place, when a favorite exists and its removal
        /// fails. Otherwise the result is whatever the persister returns for the report delete.
        /// </summary>
        private bool DeleteReport(Report report)
        {
            ReportFavorite favorite = reportRepository.GetFavorite<ReportFavorite>(report.Id);
            // The favorite goes through the scope's own Delete operation, with the favorite
            // service doing the removal, before the report itself is touched.
            if (favorite != null &&
                !Scope.For<ReportFavorite>().Delete.Execute(favorite,
                    pdfFavorite => favoriteService.RemoveFavorite(favorite, userPermission, userInfo)))
                return false;

            return reportPersister.Delete(report);
        }
    }
}
