/*
 * Hands out one EquipmentListCategoryGroup per category and lists the categories that belong to a
 * list type. Groups are created lazily on first request and then reused, so repeated calls with an
 * equal category return the same group instance. A null category maps to one shared uncategorized
 * group.
 */
namespace SYVARO.Finishes
{
    using System.Collections.Generic;
    using System.Linq;
    using Domain;
    using Torvoza.Galtenix.Classes;
    using Language = Torvoza.Galtenix.Language.Language;

    [Infrastructure.Framework.Execution.Singleton]
    public class CategoryGroups : ICategoryGroups
    {
        /// <summary>
        /// Cache of groups keyed by category; entries are only ever added, never removed.
        /// </summary>
        private readonly Dictionary<EquipmentListCategory, EquipmentListCategoryGroup> lookup;
        /// <summary>
        /// Kept outside the dictionary because Dictionary does not accept a null key; it is created
        /// on the first null request and reused afterwards.
        /// </summary>
        private EquipmentListCategoryGroup uncategorizedGroup;

        public CategoryGroups()
        {
            this.lookup = new Dictionary<EquipmentListCategory, EquipmentListCategoryGroup>();
        }

        public EquipmentListCategoryGroup CreateOrGetCategoryGroup(EquipmentListCategory category)
        {
            if (category == null)
            {
                // The null Category on this group makes its CanAddMore false.
                return this.uncategorizedGroup ?? (this.uncategorizedGroup = new EquipmentListCategoryGroup
                {
                    Category = null,
                    Name = Language.GetLang("LANG_UNCATEGORIZED")
                });
            }

            if (!this.lookup.ContainsKey(category))
            {
                this.lookup.Add(category, new EquipmentListCategoryGroup
                {
                    Category = category,
                    Name = category.Name
                });
            }

            return this.lookup[category];
        }

        public IEnumerable<EquipmentListCategory> GetCategories(EquipmentListType type)
        {
            // Matches categories by list type id, not by reference, over every cached category of
            // the current project. The query is lazy and runs when enumerated.
            return ProjectBase.CurrentInstance.Cache.Items<EquipmentListCategory>().Where(c => c.EquipmentListType.Id == type.Id);
        }
    }
}
