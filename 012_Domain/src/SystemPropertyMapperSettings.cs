/*
 * Supplies SystemPropertyMapper with the system classification types from the item cache and the
 * system window cache from its provider, reading both sources again on every property access.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.DynGui;
using Domain.Services;

namespace Domain
{
    public class SystemPropertyMapperSettings : ISystemPropertyMapperSettings
    {
        private readonly IItemCache itemCache;
        private readonly IWindowCacheProvider windowCacheProvider;

        public SystemPropertyMapperSettings(IItemCache itemCache, IWindowCacheProvider windowCacheProvider)
        {
            this.itemCache = itemCache;
            this.windowCacheProvider = windowCacheProvider;
        }

        public IEnumerable<ClassificationType> ClassificationTypes
        {
            // Filters and copies into a new list on each read, so cache changes show up on the
            // next access.
            get { return itemCache.Items<ClassificationType>().Where(x => x.IsSystemClassification).ToList(); }
        }

        public WindowCache SystemWindowCache { get { return windowCacheProvider.SystemWindowCache; } }
    }
}
