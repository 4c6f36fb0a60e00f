/*
 * Builds the property mapper for EquipmentListType from the properties of its database mapper,
 * grouped under the LANG_EQUIPMENT_LIST label.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{ 
  public class EquipmentListTypePropertyMapper : ItemPropertyMapper<EquipmentListType>
  {
    public EquipmentListTypePropertyMapper(IItemPropertyMapperFactory mapperFactory)
      : base(mapperFactory)
    {
      AddAllPropertiesFromDbMapper(Language.Get("LANG_EQUIPMENT_LIST"));
    }
  }
}
