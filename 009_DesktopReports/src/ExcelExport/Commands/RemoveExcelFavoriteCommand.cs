/*
 * Removes a favorite tied to the selected Excel export, choosing between the selected favorite
 * row, the user's personal favorite and the shared favorite. Enablement combines a permission
 * check with a selection check that needs a focused, non-built-in export. Execution tries three
 * removals in order and stops at the first that succeeds. Each removal goes through the scope's
 * Delete operation to the favorite service. GetMinimumPermissions follows the same branching to
 * decide whether the admin role is demanded.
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
    public class RemoveExcelFavoriteCommand : DesktopCommand, IDesktopIconCommand
    {
        readonly IExcelExportFavoriteService favoriteService;
        readonly IUserIdentity userIdentity;
        readonly IReportRepository reportRepository;
        readonly IUserPermission userPermission;

        public RemoveExcelFavoriteCommand(Mediator scope,
            IExcelExportFavoriteService favoriteService,
            IUserIdentity userIdentity,
            IReportRepository reportRepository,
            IUserPermission userPermission)
            : base(scope)
        {
            this.favoriteService = favoriteService;
            this.userIdentity = userIdentity;
            this.reportRepository = reportRepository;
            this.userPermission = userPermission;

            // CanExecute is re-run on changes to exports, export selection, favorites or focus,
            // because the checks below read all of these.
            RefreshCanExecuteWhenItemChange<Domain.ExcelExport>();
            RefreshCanExecuteWhenSelectionChange<Domain.ExcelExport>();
            
            RefreshCanExecuteWhenItemChange<Domain.ExcelExportFavorite>();
            
            RefreshCanExecuteWhenFocusChange();
        }

        public override string Title => Language.GetLang("LANG_REMOVE_FAVORITE");
        public string Icon => "RemoveFavoriteIcon";

        /// <summary>
        /// Demands the admin role in two cases: the selected favorite matches the export and is
        /// shared, or there is no matching selection and the user has no favorite for the export;
        /// otherwise no static check applies.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            var selectedExcelExport = Scope.For<Domain.ExcelExport>().Selection.Get().FirstOrDefault();            
            if (selectedExcelExport == null)
            {
                return EmptyPermissionChecks;
            }

            var selectedExcelExportFavorite = Scope.For<Domain.ExcelExportFavorite>().Selection.Get().FirstOrDefault();
            // A selected favorite only counts when its ExportId equals the selected export's Id; a
            // favorite from another export falls through to the service lookup.
            if (selectedExcelExportFavorite != null && selectedExcelExportFavorite.ExportId == selectedExcelExport.Id)
            {
                if (!selectedExcelExportFavorite.IsShared)
                {
                    return EmptyPermissionChecks;
                }

                return new List<IStaticPermissionCheck>
                {
                    new HasAdminRole(userPermission)
                };                
            }

            var userFavorite = favoriteService.GetUserFavoriteByExcelExportId(selectedExcelExport.Id, userIdentity);            
            if (userFavorite == null)
            {
                return new List<IStaticPermissionCheck>
                {
                    new HasAdminRole(userPermission)
                };                
            }

            return EmptyPermissionChecks;
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return HasSufficientPermissions() && HasValidSelection();
        }

        /// <summary>
        /// Order matters: the explicitly selected favorite wins, then the user's personal favorite,
        /// then the shared one; the first removal that returns true ends the command.
        /// </summary>
        protected override void ExecuteCore(object parameter)
        {
            var selectedExcelExport = Scope.For<Domain.ExcelExport>().Selection.Get().FirstOrDefault();
            if (selectedExcelExport == null)
            {
                return;
            }

            var selectedExcelExportFavorite = Scope.For<Domain.ExcelExportFavorite>().Selection.Get().FirstOrDefault();
            if (TryRemoveSelectedExcelExportFavorite(selectedExcelExport, selectedExcelExportFavorite))
            {
                return;
            }

            // Loads the export's favorites for this user identity once, for both fallback removals
            // below.
            var excelExportFavorites = favoriteService.GetAllByExcelExportId(selectedExcelExport.Id, userIdentity);
            if (TryRemoveUserFavoriteCreatedFromSelectedExcelExport(excelExportFavorites))
            {
                return;
            }

            TryRemoveSharedFavoriteCreatedFromSelectedExcelExport(excelExportFavorites);
        }

        /// <summary>
        /// A matching personal favorite may be removed only by its owner and a matching shared one
        /// only by an admin. Without a matching selection, the user's own favorite decides, and
        /// with none only an admin passes. Example: a non-admin who selects a shared favorite of
        /// this export gets false.
        /// </summary>
        bool HasSufficientPermissions()
        {
            var selectedExcelExport = Scope.For<Domain.ExcelExport>().Selection.Get().FirstOrDefault();
            if (selectedExcelExport == null)
            {
                return false;
            }

            var selectedExcelExportFavorite = Scope.For<Domain.ExcelExportFavorite>().Selection.Get().FirstOrDefault();
            if (selectedExcelExportFavorite != null && selectedExcelExportFavorite.ExportId == selectedExcelExport.Id)
            {
                if (!selectedExcelExportFavorite.IsShared)
                {
                    return userIdentity.IsEqualTo(selectedExcelExportFavorite.UserName);;
                }

                return userPermission.IsAdmin;
            }

            var userExcelFavorite = favoriteService.GetUserFavoriteByExcelExportId(selectedExcelExport.Id, userIdentity);
            if (userExcelFavorite == null)
            {
                return userPermission.IsAdmin;
            }

            return userIdentity.IsEqualTo(userExcelFavorite.UserName);
        }

        /// <summary>
        /// Requires a selected export, focus on the export type, an export that is not built in,
        /// and agreement from CanRemoveFavorite.
        /// </summary>
        bool HasValidSelection()
        {
            var selectedExcelExport = Scope.For<Domain.ExcelExport>().Selection.Get().FirstOrDefault();
            var selectedExcelExportFavorite = Scope.For<Domain.ExcelExportFavorite>().Selection.Get().FirstOrDefault();
            return selectedExcelExport != null && !InvalidFocusType() && !IsBuiltInExcelExport(selectedExcelExport) &&
                   CanRemoveFavorite(selectedExcelExport, selectedExcelExportFavorite);
        }

        /// <summary>
        /// For a matching selected favorite, asks the repository whether the export is still a
        /// personal or a shared favorite, depending on the row's IsShared flag. Otherwise it
        /// repeats the owner-or-admin rule of HasSufficientPermissions.
        /// </summary>
        bool CanRemoveFavorite(Domain.ExcelExport selectedExcelExport, Domain.ExcelExportFavorite selectedExcelExportFavorite)
        {
            if (selectedExcelExportFavorite != null && selectedExcelExportFavorite.ExportId == selectedExcelExport.Id)
            {
                if (!selectedExcelExportFavorite.IsShared)
                {
                    return reportRepository.IsFavorite<Domain.ExcelExportFavorite>(selectedExcelExportFavorite
                        .ExportId);
                }

                return this.reportRepository.IsSharedFavorite<Domain.ExcelExportFavorite>(selectedExcelExportFavorite
                    .ExportId);
            }

            var userExcelFavorite = favoriteService.GetUserFavoriteByExcelExportId(selectedExcelExport.Id, userIdentity);
            if (userExcelFavorite == null)
            {
                return userPermission.IsAdmin;
            }

            return userIdentity.IsEqualTo(userExcelFavorite.UserName);
        }

        bool IsBuiltInExcelExport(Domain.ExcelExport excelExport)
        {
            return excelExport is BuiltInExcelExport;
        }

        bool InvalidFocusType()
        {
            return Scope.Focus.GetFocusedEntityType() != typeof(Domain.ExcelExport);
        }

        /// <summary>
        /// Removes the selected favorite only when it belongs to the selected export and the user
        /// owns it or is an admin; false sends ExecuteCore on to the fallbacks.
        /// </summary>
        bool TryRemoveSelectedExcelExportFavorite(Domain.ExcelExport excelExportSelection, Domain.ExcelExportFavorite excelExportFavoriteSelection)
        {
            if (excelExportFavoriteSelection == null)
            {
                return false;
            }

            if (excelExportFavoriteSelection.ExportId != excelExportSelection.Id ||
                (!userIdentity.IsEqualTo(excelExportFavoriteSelection.UserName) &&
                 !userPermission.IsAdmin))
            {
                return false;
            }

            // Hands the favorite to the scope's Delete operation, whose callback removes it
            // through the favorite service with the current permission and identity.
            Scope.For<Domain.ExcelExportFavorite>().Delete.Execute(excelExportFavoriteSelection,
                favorite => favoriteService.RemoveExcelFavorite(excelExportFavoriteSelection, userPermission,
                    userIdentity));
            return true;
        }

        bool TryRemoveUserFavoriteCreatedFromSelectedExcelExport(
            IReadOnlyCollection<Domain.ExcelExportFavorite> excelExportFavorites)
        {
            // A null list gives null and so false. SingleOrDefault throws if the list holds more
            // than one personal favorite.
            var userFavorite = excelExportFavorites?.SingleOrDefault(f => !f.IsShared);
            if (userFavorite == null || (!userIdentity.IsEqualTo(userFavorite.UserName) && !userPermission.IsAdmin))
            {
                return false;
            }

            Scope.For<Domain.ExcelExportFavorite>().Delete.Execute(userFavorite,
                favorite => favoriteService.RemoveExcelFavorite(userFavorite, userPermission, userIdentity));
            return true;
        }

        bool TryRemoveSharedFavoriteCreatedFromSelectedExcelExport(
            IReadOnlyCollection<Domain.ExcelExportFavorite> excelExportFavorites)
        {
            // Only admins may remove the shared favorite. SingleOrDefault throws if more than one
            // shared favorite is in the list.
            var sharedFavorite = excelExportFavorites.SingleOrDefault(f => f.IsShared);
            if (sharedFavorite == null || !userPermission.IsAdmin)
            {
                return false;
            }

            Scope.For<Domain.ExcelExportFavorite>().Delete.Execute(sharedFavorite,
                favorite => favoriteService.RemoveExcelFavorite(sharedFavorite, userPermission, userIdentity));
            return true;
        }
    }
}
