/*
 * Publishes the database-mapped properties of EquipmentListCategory to the mapper factory under
 * the localized equipment-category label.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public class EquipmentListCategoryPropertyMapper : ItemPropertyMapper<EquipmentListCategory>
    {
        public EquipmentListCategoryPropertyMapper(IItemPropertyMapperFactory mapperFactory)
            : base(mapperFactory)
        {
            AddAllPropertiesFromDbMapper(Language.Get("LANG_EQUIPMENT_CATEGORY"));
        }
    }
}
