/*
 * Manages a user's Excel export favorites, each either owned by one user or shared with everyone.
 * Reads go through filters from the DbFilterBuilder extensions and the item builder factory, while
 * writes go through the persister and return its bool result. AddOrUpdate and AddOrUpdateShared
 * first load the user's own and the shared favorites for the same export, allowing at most one of
 * each. They turn an existing row into the other kind by changing UserName instead of inserting a
 * second row, and both conversions need admin permission.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Persistence;

namespace Domain.Services.ExcelExports
{
    public sealed class ExcelExportFavoriteService : IExcelExportFavoriteService
    {
        private readonly IDbItemBuilderFactory builderFactory;

        private readonly IDbItemPersister<ExcelExportFavorite> persister;

        public ExcelExportFavoriteService(IDbItemBuilderFactory builderFactory, IDbItemPersister<ExcelExportFavorite> persister)
        {
            this.builderFactory = builderFactory;
            this.persister = persister;
        }

        public IReadOnlyCollection<ExcelExportFavorite> GetAvailableExcelFavorites(IUserIdentity userIdentity)
        {
            var filter = new DbFilterBuilder<ExcelExportFavorite>().ToAllByUserDbFilter(userIdentity);
            return builderFactory.Get<ExcelExportFavorite>().GetItems(filter).AsList();
        }

        public ExcelExportFavorite GetUserFavoriteByExcelExportId(int excelExportId, IUserIdentity userIdentity)
        {
            var filter = new DbFilterBuilder<ExcelExportFavorite>().ToUserFavoriteByExcelExportIdDbFilter(excelExportId, userIdentity);
            // Returns null when the user has no favorite of their own for the export;
            // SingleOrDefault throws if more than one row matches.
            return builderFactory.Get<ExcelExportFavorite>().GetItems(filter).SingleOrDefault();
        }

        public ExcelExportFavorite GetSharedByExcelExportId(int excelExportId)
        {
            var filter = new DbFilterBuilder<ExcelExportFavorite>().ToSharedByExcelExportIdDbFilter(excelExportId);
            return builderFactory.Get<ExcelExportFavorite>().GetItems(filter).SingleOrDefault();
        }

        public bool AddOrUpdate(ExcelExportFavorite favorite, IUserPermission userPermission, IUserIdentity userIdentity)
        {
            if (!favorite.HasValidExcelExportId)
            {
                return false;
            }

            var availableExcels = GetAllByExcelExportId(favorite.ExportId, userIdentity);
            // The user already has a personal favorite for this export, so nothing is added;
            // SingleOrDefault here and below throws if more than one such row exists.
            if (availableExcels.SingleOrDefault(f => !f.IsShared) != null)
            {
                return false;
            }

            // If it is already exists as shared, update the favorite to not shared
            var existingSharedFavorite = availableExcels.SingleOrDefault(f => f.IsShared);
            if (existingSharedFavorite != null)
            {
                // Only an admin may take over a shared favorite, since assigning a UserName takes
                // it out of the shared filter for every other user; a null permission counts as
                // non-admin.
                if (userPermission == null || !userPermission.IsAdmin)
                {
                    return false;
                }
                existingSharedFavorite.UserName = userIdentity.UserName;
                return SaveExcelFavorite(existingSharedFavorite);
            }

            favorite.UserName = userIdentity.UserName;
            return SaveExcelFavorite(favorite);
        }

        public bool AddOrUpdateShared(ExcelExportFavorite favorite, IUserPermission userPermission, IUserIdentity userIdentity)
        {
            if (userPermission == null || !userPermission.IsAdmin || !favorite.HasValidExcelExportId)
            {
                return false;
            }

            var availableExcels = GetAllByExcelExportId(favorite.ExportId, userIdentity);
            // Sharing is refused when a shared favorite for the export already exists, so this
            // method never creates a second shared row for one export.
            if (availableExcels.Any(f => f.IsShared))
            {
                return false;
            }

            // If it already exists as not shared, update the favorite to shared
            var existingNonSharedFavorite = availableExcels.SingleOrDefault(f => !f.IsShared);
            if (existingNonSharedFavorite != null)
            {
                // Clearing UserName is what makes the row shared, because the filters treat a null
                // or empty name as shared.
                existingNonSharedFavorite.UserName = null;
                return SaveExcelFavorite(existingNonSharedFavorite);
            }

            favorite.UserName = null;
            return SaveExcelFavorite(favorite);
        }

        public bool RemoveExcelFavorite(ExcelExportFavorite favorite, IUserPermission userPermission, IUserIdentity userIdentity)
        {
            var favoriteBelongsToUser = userIdentity.IsEqualTo(favorite.UserName);
            // Non-admins may delete only their own unshared favorites; e.g. a non-admin removing a
            // shared favorite, or one owned by someone else, gets false and nothing is deleted.
            if ((favorite.IsShared || !favoriteBelongsToUser) && !userPermission.IsAdmin)
            {
                return false;
            }

            return persister.Delete(favorite);
        }

        public IReadOnlyCollection<ExcelExportFavorite> GetAllByExcelExportId(int excelExportId, IUserIdentity userIdentity)
        {
            var filter = new DbFilterBuilder<ExcelExportFavorite>().ToAllByUserAndExcelExportIdDbFilter(excelExportId, userIdentity);
            return builderFactory.Get<ExcelExportFavorite>().GetItems(filter).AsList();
        }

        private bool SaveExcelFavorite(ExcelExportFavorite favorite)
        {
            return persister.Save(favorite);
        }
    }
}
