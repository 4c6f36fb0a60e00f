/*
 * Exposes RoomEquipmentType's own mapped properties under LANG_GENERAL_MARKS. It then adds the
 * properties of the room, the equipment list and the template as related groups, each under its
 * own localized label.
 */
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public class RoomEquipmentTypePropertyMapper : Infrastructure.ORM.ItemPropertyMapper<RoomEquipmentType>
    {
        public RoomEquipmentTypePropertyMapper(IItemPropertyMapperFactory mapperFactory)
            : base(mapperFactory)
        {
            AddAllPropertiesFromDbMapper(Language.Get("LANG_GENERAL_MARKS"));
            AddRelatedMapper(x => x.Room, Language.Get("LANG_ROOM"));
            AddRelatedMapper(x => x.EquipmentListType, Language.Get("LANG_EQUIPMENT_LIST"));
            AddRelatedMapper(x => x.RoomTemplate, Language.Get("LANG_STANDARD_ROOM"));
        }
    }
}
