/*
 * Pairs a category with its group's display name; a group without a category reports that no more
 * can be added.
 */
namespace SYVARO.Finishes
{
    using Domain;

    public class EquipmentListCategoryGroup
    {
        public EquipmentListCategory Category { get; set; }

        public string Name { get; set; }

        public bool CanAddMore
        {
            get
            {
                return this.Category != null;
            }
        }
    }
}
