/*
 * Removes a PDF favorite tied to the selected report, choosing between the favorite selected in
 * the favorites list, the current user's personal favorite for that report, and the report's
 * shared favorite. GetMinimumPermissions declares an admin-role requirement only for the shared
 * case and the case where the user has no personal favorite. CanExecuteCore then re-checks
 * ownership or admin status and whether the repository still records the favorite. ExecuteCore
 * tries the three removals in that order and stops at the first that succeeds; each deletes
 * through the scope's ReportFavorite Delete pipeline, with the service doing the actual removal.
 */
namespace Desktop.Reports.Toolbar.ToolbarCommands
{
    using System.Collections.Generic;
    using System.Linq;
    using Common.Commands;
    using Common.Commands.StaticRules;
    using Domain;
    using Domain.Services.Reports;
    using Frontend.Infrastructure.Notification;
    using ReportViewModels;
    using static Languages.Language;

    public class RemovePdfFavoriteCommand : DesktopCommand, IDesktopIconCommand
    {
        private readonly IPdfReportFavoriteService pdfReportFavoriteService;
        private readonly IUserIdentity userIdentity;
        private readonly IReportRepository reportRepository;
        private readonly IUserPermission userPermission;

        public RemovePdfFavoriteCommand(
            Mediator scope,
            IPdfReportFavoriteService pdfReportFavoriteService,
            IUserIdentity userIdentity,
            IReportRepository reportRepository,
            IUserPermission userPermission)
            : base(scope)
        {
            this.pdfReportFavoriteService = pdfReportFavoriteService;
            this.userIdentity = userIdentity;
            this.reportRepository = reportRepository;
            this.userPermission = userPermission;

            // Favorite edits change which favorite exists for a report, so availability is
            // recomputed on ReportFavorite changes as well as on report changes.
            RefreshCanExecuteWhenItemChange<Report>();
            RefreshCanExecuteWhenSelectionChange<Report>();
            RefreshCanExecuteWhenItemChange<ReportFavorite>();
            // Focus matters because HasValidSelection rejects any focused entity type other than
            // Report.
            RefreshCanExecuteWhenFocusChange();
        }

        public override string Title => GetLang("LANG_REMOVE_FAVORITE");

        public string Icon => "RemoveFavoriteIcon";

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // With no selected report nothing is demanded statically; CanExecuteCore still
            // disables the command in this case.
            var reportSelection = Scope.For<Report>().Selection.Get().FirstOrDefault();
            if (reportSelection == null)
                return EmptyPermissionChecks;

            var reportFavoriteSelection = Scope.For<ReportFavorite>().Selection.Get().FirstOrDefault();
            IEnumerable<IStaticPermissionCheck> permissionChecks;

            // A selected favorite counts only if it belongs to the selected report; one for
            // another report is ignored and the user's own favorite is looked up instead.
            if (reportFavoriteSelection != null && reportFavoriteSelection.ReportId == reportSelection.Id)
            {
                // Removing a personal favorite needs no role; ownership is checked later in
                // HasSufficientPermissions.
                if (!reportFavoriteSelection.IsShared)
                    return EmptyPermissionChecks;

                permissionChecks = new List<IStaticPermissionCheck>
                {
                    new HasAdminRole(userPermission),
                };
                return permissionChecks;
            }

            // If the user has no personal favorite for the report, only the shared one can be left
            // to remove, so the admin role is demanded.
            var existingFavorite = pdfReportFavoriteService.GetUserFavoriteByReportId(reportSelection.Id, userIdentity);
            if (existingFavorite == null)
            {
                permissionChecks = new List<IStaticPermissionCheck>
                {
                    new HasAdminRole(userPermission),
                };
                return permissionChecks;
            }

            return EmptyPermissionChecks;
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // Permissions are checked first, so the selection and repository lookups in
            // HasValidSelection run only for users who pass.
            return HasSufficientPermissions() && HasValidSelection();
        }

        protected override void ExecuteCore(object parameter)
        {
            var selectedReport = Scope.For<Report>().Selection.Get().FirstOrDefault();
            if (selectedReport == null)
                return;

            var selectedReportFavorite = Scope.For<ReportFavorite>().Selection.Get().FirstOrDefault();
            // Order decides which favorite goes: with a personal and a shared favorite and none
            // selected, the personal one is removed and the shared one stays.
            if (TryRemoveSelectedReportFavorite(selectedReport, selectedReportFavorite))
                return;

            // Favorites for the report as returned by the service for this user; the next two
            // steps pick the non-shared and the shared entry from the same list.
            var selectedReportFavorites = pdfReportFavoriteService.GetAllByReportId(selectedReport.Id, userIdentity);
            if (TryRemoveUserFavoriteCreatedFromSelectedReport(selectedReportFavorites))
                return;
            
            TryRemoveSharedFavoriteCreatedFromSelectedReport(selectedReportFavorites);
        }

        /// <summary>
        /// Mirrors the branches of GetMinimumPermissions but returns the actual decision, including
        /// ownership for personal favorites.
        /// </summary>
        private bool HasSufficientPermissions()
        {
            var reportSelection = Scope.For<Report>().Selection.Get().FirstOrDefault();
            if (reportSelection == null)
                return false;

            var reportFavoriteSelection = Scope.For<ReportFavorite>().Selection.Get().FirstOrDefault();
            if (reportFavoriteSelection != null && reportFavoriteSelection.ReportId == reportSelection.Id)
            {
                // A selected personal favorite passes only for its owner, compared by user name;
                // admin status is not consulted in this branch.
                if (!reportFavoriteSelection.IsShared)
                    return userIdentity.IsEqualTo(reportFavoriteSelection.UserName);

                return userPermission.IsAdmin;
            }
            
            var existingFavorite = pdfReportFavoriteService.GetUserFavoriteByReportId(reportSelection.Id, userIdentity);
            if (existingFavorite == null)
                return userPermission.IsAdmin;

            // The user's own favorite was found, so the result is whether its UserName matches the
            // current identity.
            return userIdentity.IsEqualTo(existingFavorite.UserName);
        }

        private bool HasValidSelection()
        {
            var reportSelection = Scope.For<Report>().Selection.Get().FirstOrDefault();
            var reportFavoriteSelection = Scope.For<ReportFavorite>().Selection.Get().FirstOrDefault();
            // The && chain short-circuits, so CanRemoveFavorite's repository and service calls run
            // only when a report is selected and focused.
            return reportSelection != null
                && !InvalidFocusType()
                && CanRemoveFavorite(reportSelection, reportFavoriteSelection);
        }

        private bool CanRemoveFavorite(Report selectedReport, ReportFavorite selectedReportFavorite)
        {
            // For a matching selection, availability depends on the repository still recording a
            // favorite of the same kind (personal or shared) for that report id.
            if (selectedReportFavorite != null && selectedReportFavorite.ReportId == selectedReport.Id)
            {
                if (!selectedReportFavorite.IsShared)
                    return reportRepository.IsFavorite<ReportFavorite>(selectedReportFavorite.ReportId);
                
                return reportRepository.IsSharedFavorite<ReportFavorite>(selectedReportFavorite.ReportId);
            }
            
            var existingUserFavorite = pdfReportFavoriteService.GetUserFavoriteByReportId(selectedReport.Id, userIdentity);
            // No personal favorite: only admins may proceed, since the shared favorite is then the
            // one to remove.
            if (existingUserFavorite == null)
                return userPermission.IsAdmin;

            return userIdentity.IsEqualTo(existingUserFavorite.UserName);
        }

        private bool InvalidFocusType()
        {
            return Scope.Focus.GetFocusedEntityType() != typeof(Report);
        }

        /// <summary>
        /// Returns false to let ExecuteCore fall through to the next removal attempt.
        /// </summary>
        private bool TryRemoveSelectedReportFavorite(Report reportSelection, ReportFavorite reportFavoriteSelection)
        {
            if (reportFavoriteSelection == null)
                return false;

            // Skips a selection for a different report, or one owned by someone else when the user
            // is not an admin.
            if (reportFavoriteSelection.ReportId != reportSelection.Id
                || (!userIdentity.IsEqualTo(reportFavoriteSelection.UserName) && !userPermission.IsAdmin))
            {
                return false;
            }

            // The lambda's service call removes the captured favorite; the selected object itself
            // is handed to the scope's Delete pipeline.
            Scope.For<ReportFavorite>().Delete.Execute(
                reportFavoriteSelection,
                favorite => pdfReportFavoriteService.RemoveFavorite(reportFavoriteSelection, userPermission, userIdentity));
            
            return true;
        }

        private bool TryRemoveUserFavoriteCreatedFromSelectedReport(IReadOnlyCollection<ReportFavorite> favorites)
        {
            // The null-conditional treats a null list as having no personal favorite;
            // SingleOrDefault throws if more than one non-shared favorite is returned.
            var userFavorite = favorites?.SingleOrDefault(f => !f.IsShared);
            if (userFavorite == null
                || (!userIdentity.IsEqualTo(userFavorite.UserName) && !userPermission.IsAdmin))
            {
                return false;
            }

            Scope.For<ReportFavorite>().Delete.Execute(
                userFavorite,
                favorite => pdfReportFavoriteService.RemoveFavorite(userFavorite, userPermission, userIdentity));

            return true;
        }

        private bool TryRemoveSharedFavoriteCreatedFromSelectedReport(IReadOnlyCollection<ReportFavorite> favorites)
        {
            // SingleOrDefault throws if more than one shared favorite is returned; a shared
            // favorite is removed only for admins.
            var sharedFavorite = favorites.SingleOrDefault(f => f.IsShared);
            if (sharedFavorite == null   || !userPermission.IsAdmin)
                return false;

            Scope.For<ReportFavorite>().Delete.Execute(
                sharedFavorite,
                favorite => pdfReportFavoriteService.RemoveFavorite(sharedFavorite, userPermission, userIdentity));

            return true;
        }
    }
}
