/*
 * Declares dynamic GUI data for existing equipment with no members of its own, mapped by its
 * mapper to the existing_article_data table.
 */
using Domain.DynGui;
using Domain.Equipments;
using Infrastructure;

namespace Domain.ExistingEquipments
{
    public class ExistingEquipmentData : DynGuiData
    {
    }

    public class ExistingEquipmentDataMapper : DynGuiDataMapper<ExistingEquipmentData>
    {
        public ExistingEquipmentDataMapper() : base("existing_article_data")
        {
        }
    }
}
