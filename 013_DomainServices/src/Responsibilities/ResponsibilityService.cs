/*
 * Looks up cached Responsibility items whose Code appears in the current user's
 * writable-for-articles names or limited names. It also reports whether article rights depend on
 * responsibilities. That is true whenever the user's default equipment rights lack write
 * permission.
 */
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.Responsibilities
{
    class ResponsibilityService : IResponsibilityService
    {
        private readonly IItemCache cache;
        private readonly IUserResponsibilities userResponsibilities;
        private readonly IUserPermission userPermissions;

        public ResponsibilityService(IItemCache cache, IUserResponsibilities userResponsibilities, IUserPermission userPermissions)
        {
            this.cache = cache;
            this.userResponsibilities = userResponsibilities;
            this.userPermissions = userPermissions;
        }

        public IEnumerable<Responsibility> GetWritableResponsibilitiesForCurrentUser()
        {
            var writableResponsibilityNames = userResponsibilities.WritableResponsibilitiesForArticles;
            // A cached responsibility whose Code is missing from the name list is left out. The
            // list is materialized, so later enumeration does not query the cache again.
            return cache.Items<Responsibility>().Where(r => writableResponsibilityNames.Contains(r.Code)).ToList();
        }

        public IEnumerable<Responsibility> GetLimitedResponsibilitiesForCurrentUser()
        {
            var writableResponsibilityNames = userResponsibilities.LimitedResponsibilities;
            return cache.Items<Responsibility>().Where(r => writableResponsibilityNames.Contains(r.Code)).ToList();
        }

        public bool IsArticleRightsRestrictedByResponsibility()
        {
            // Users with default equipment write permission are not restricted. All others must
            // rely on responsibility-based rights.
            return !userPermissions.DefaultEquipmentRights.HasWritePermission();
        }
    }
}
