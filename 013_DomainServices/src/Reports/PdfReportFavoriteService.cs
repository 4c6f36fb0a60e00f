/*
 * Manages personal and shared report favorites. Reads go through a filter built for each query,
 * and writes and deletes go through the favorite persister. Both add methods first load the
 * favorites the filter returns for the report and caller, then either save a record, reassign an
 * existing one, or refuse. Sharing, taking over a shared favorite and deleting another user's
 * favorite all require IsAdmin.
 */
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Persistence;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.Reports
{
    public sealed class PdfReportFavoriteService : IPdfReportFavoriteService
    {
        private readonly IDbItemBuilderFactory builderFactory;
        private readonly IDbItemPersister<ReportFavorite> favoritePersister;

        public PdfReportFavoriteService(IDbItemBuilderFactory builderFactory, IDbItemPersister<ReportFavorite> favoritePersister)
        {
            this.builderFactory = builderFactory;
            this.favoritePersister = favoritePersister;
        }

        public IReadOnlyCollection<ReportFavorite> GetAvailablePdfFavorites(IUserIdentity userIdentity)
        {
            var dbFilter = new DbFilterBuilder<ReportFavorite>().ToAllByUserDbFilter(userIdentity);

            return builderFactory
                .Get<ReportFavorite>()
                .GetItems(dbFilter)
                .AsList();
        }

        public ReportFavorite GetUserFavoriteByReportId(int reportId, IUserIdentity userIdentity)
        {
            var dbFilter = new DbFilterBuilder<ReportFavorite>()
                .ToUserFavoriteByReportIdDbFilter(reportId, userIdentity);

            // SingleOrDefault yields null when nothing matches and throws when more than one
            // favorite matches, so at most one favorite per report and user is expected.
            return builderFactory
                .Get<ReportFavorite>()
                .GetItems(dbFilter)
                .SingleOrDefault();
        }

        public ReportFavorite GetSharedByReportId(int reportId)
        {
            var dbFilter = new DbFilterBuilder<ReportFavorite>().ToSharedByReportIdDbFilter(reportId);

            return builderFactory
                .Get<ReportFavorite>()
                .GetItems(dbFilter)
                .SingleOrDefault();
        }

        public bool AddOrUpdate(ReportFavorite favorite, IUserPermission userPermission, IUserIdentity userIdentity)
        {
            if (!favorite.HasValidReportId)
            {
                return false;
            }

            var reportFavorites = GetAllByReportId(favorite.ReportId, userIdentity);

            // An existing personal favorite for this report means nothing is saved.
            // SingleOrDefault throws if the set holds two personal favorites.
            var userFavorite = reportFavorites.SingleOrDefault(f => !f.IsShared);

            if (userFavorite != null)
            {
                return false;
            }

            var sharedFavorite = reportFavorites.SingleOrDefault(f => f.IsShared);

            if (sharedFavorite != null)
            {
                // Only admins may take over a shared favorite, and the passed favorite is then
                // ignored. Example: an admin adding report 5 while a shared favorite for report 5
                // exists gets that existing record saved under the admin's name.
                if (userPermission == null || !userPermission.IsAdmin)
                {
                    return false;
                }

                sharedFavorite.UserName = userIdentity.UserName;

                return SaveFavorite(sharedFavorite);
            }

            favorite.UserName = userIdentity.UserName;

            return SaveFavorite(favorite);
        }

        public bool AddOrUpdateShared(ReportFavorite favorite, IUserPermission userPermission, IUserIdentity userIdentity)
        {
            if (userPermission == null || !userPermission.IsAdmin || !favorite.HasValidReportId)
            {
                return false;
            }

            var reportFavorites = GetAllByReportId(favorite.ReportId, userIdentity);

            // At most one shared favorite per report is kept, so any existing one makes the call
            // return false without saving.
            var sharedExists = reportFavorites.Any(f => f.IsShared);

            if (sharedExists)
            {
                return false;
            }

            var userFavorite = reportFavorites.SingleOrDefault(f => !f.IsShared);

            // The caller's own favorite is reused by clearing its UserName rather than by saving a
            // second record for the same report.
            if (userFavorite != null)
            {
                userFavorite.UserName = null;

                return SaveFavorite(userFavorite);
            }

            favorite.UserName = null;

            return SaveFavorite(favorite);
        }

        public bool RemoveFavorite(ReportFavorite favorite, IUserPermission userPermission, IUserIdentity userIdentity)
        {
            // Ownership is decided by comparing the caller's identity with the favorite's stored
            // UserName, and admins pass the check below regardless.
            var isOwner = UserIdentityExtensions.IsEqualTo(userIdentity, favorite.UserName);

            // only own user favorites, or any favorite when admin
            if (!favorite.IsShared && isOwner || userPermission.IsAdmin)
            {
                return favoritePersister.Delete(favorite);
            }

            return false;
        }

        public IReadOnlyCollection<ReportFavorite> GetAllByReportId(int reportId, IUserIdentity userIdentity)
        {
            var dbFilter = new DbFilterBuilder<ReportFavorite>().ToAllByUserAndReportIdDbFilter(reportId, userIdentity);

            return builderFactory
                .Get<ReportFavorite>()
                .GetItems(dbFilter)
                .AsList();
        }

        private bool SaveFavorite(ReportFavorite favorite)
        {
            return favoritePersister.Save(favorite);
        }
    }
}
