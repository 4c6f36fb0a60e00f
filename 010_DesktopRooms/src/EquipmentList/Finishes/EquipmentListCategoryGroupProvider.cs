/*
 * Hands out one EquipmentListCategoryGroup per category, building it on first request and keeping
 * it in this instance's lookup so later calls return the same object. A null category maps to one
 * uncategorized group with a localized name and no category, so it can never take more items. For
 * a real category, the read-only flag comes from whether the user may edit the category's
 * equipment list type, which is looked up in the item cache.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Framework.Execution;
using Languages;
using Ninject;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Rooms.EquipmentList.Finishes
{
    [Singleton]
    public class EquipmentListCategoryGroupProvider : IEquipmentListCategoryGroupProvider
    {
        private readonly IItemCache cache;
        private readonly IUser user;
        private readonly Dictionary<EquipmentListCategory, EquipmentListCategoryGroup> lookup;
        private EquipmentListCategoryGroup uncategorizedGroup;

        public EquipmentListCategoryGroupProvider(IItemCache cache, IUser user)
        {
            this.cache = cache;
            this.user = user;

            lookup = new Dictionary<EquipmentListCategory, EquipmentListCategoryGroup>();
        }

        public EquipmentListCategoryGroup CreateOrGetCategoryGroup(EquipmentListCategory category)
        {
            if (category == null)
            {
                return uncategorizedGroup ??
                       (uncategorizedGroup = new EquipmentListCategoryGroup(null, Language.GetLang("LANG_UNCATEGORIZED")));
            }

            if (!lookup.ContainsKey(category))
            {
                // First throws if the cache holds no list type with the category's type id, and in
                // that case nothing is added to the lookup.
                var elt = cache.Items<EquipmentListType>().First(x => x.Id == category.EquipmentListTypeId);
                var isReadOnly = !user.CanEditList(elt);

                lookup.Add(category, new EquipmentListCategoryGroup(category, category.Name, isReadOnly));
            }

            return lookup[category];
        }

        /// <summary>
        /// Filters the cached categories by type id on each call and keeps no result.
        /// </summary>
        public IEnumerable<EquipmentListCategory> GetCategories(EquipmentListType type)
        {
            return cache.Items<EquipmentListCategory>()
                .Where(c => c.EquipmentListTypeId == type.Id);
        }
    }
}
