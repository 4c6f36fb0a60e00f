/*
 * Loads an equipment list type by id, building a fresh ORM mapper for each call.
 */
namespace SYVARO.Finishes
{
    using Domain;
    using Torvoza.Galtenix.ORM;

    public class EquipmentListTypes : IEquipmentListTypes
    {
        public EquipmentListType GetById(int id)
        {
            return new DbItemMapperBuilder<EquipmentListType>().GetItem(id);
        }
    }
}
