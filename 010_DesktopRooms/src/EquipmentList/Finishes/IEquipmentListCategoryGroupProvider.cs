/*
 * Declares a provider that returns a category group for a domain category and lists categories per
 * equipment list type.
 */
using System.Collections.Generic;

namespace Desktop.Rooms.EquipmentList.Finishes
{
    public interface IEquipmentListCategoryGroupProvider
    {
        EquipmentListCategoryGroup CreateOrGetCategoryGroup(Domain.EquipmentListCategory category);
        IEnumerable<Domain.EquipmentListCategory> GetCategories(Domain.EquipmentListType type);
    }
}
