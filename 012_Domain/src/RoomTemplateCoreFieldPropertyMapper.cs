/*
 * Builds the property mapper for RoomTemplateCoreField by adding the properties of its database
 * mapper under one translated group label.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public class RoomTemplateCoreFieldPropertyMapper
        : ItemPropertyMapper<RoomTemplateCoreField>
    {
        public RoomTemplateCoreFieldPropertyMapper(IItemPropertyMapperFactory mapperFactory)
            : base(mapperFactory)
        {
            AddAllPropertiesFromDbMapper(Language.Get("LANG_STANDARDROOMDESCRIPTIONFIELDS"));
        }
    }
}
