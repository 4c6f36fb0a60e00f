/*
 * Gets or creates the category group for a category, and lists the categories of an equipment list
 * type.
 */
using Domain;
using System.Collections.Generic;

namespace SYVARO.Finishes
{
    public interface ICategoryGroups
    {
        EquipmentListCategoryGroup CreateOrGetCategoryGroup(EquipmentListCategory category);
        IEnumerable<EquipmentListCategory> GetCategories(EquipmentListType type);
    }
}
