/*
 * Pairs an optional equipment list category with a display name. Items can be added only when a
 * category is present and the group was not built read-only.
 */
using Domain;

namespace Desktop.Rooms.EquipmentList.Finishes
{
    public class EquipmentListCategoryGroup
    {
        private readonly bool isReadOnly;

        public EquipmentListCategoryGroup(EquipmentListCategory category, string name, bool isReadOnly = false)
        {
            this.isReadOnly = isReadOnly;
            Category = category;
            Name = name;
        }

        public EquipmentListCategory Category { get; }
        public string Name { get; }
        public bool CanAddMore => Category != null && !isReadOnly;
    }
}
