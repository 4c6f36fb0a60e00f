/*
 * Looks up an equipment list type by its integer id.
 */
using Domain;

namespace SYVARO.Finishes
{
    public interface IEquipmentListTypes
    {
        EquipmentListType GetById(int id);
    }
}
