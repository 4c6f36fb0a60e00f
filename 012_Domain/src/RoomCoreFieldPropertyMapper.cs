/*
 * Exposes every database-mapped property of RoomCoreField as an item property, under the localized
 * LANG_ROOMDESCRIPTIONFIELDS text.
 */
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public class RoomCoreFieldPropertyMapper : Infrastructure.ORM.ItemPropertyMapper<RoomCoreField>
    {
        public RoomCoreFieldPropertyMapper(IItemPropertyMapperFactory mapperFactory)
            : base(mapperFactory)
        {
            AddAllPropertiesFromDbMapper(Language.Get("LANG_ROOMDESCRIPTIONFIELDS"));
        }
    }
}
