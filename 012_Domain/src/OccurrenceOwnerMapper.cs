/*
 * Maps owners from article_room_owner, keyed on the name as a text id. A companion property mapper
 * exposes the mapped columns as item properties under the translated owner label.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public class OccurrenceOwnerMapper : DbItemMapper<OccurrenceOwner>
    {
        public OccurrenceOwnerMapper() : base("article_room_owner")
        {
            // The name is the owner's key (the settings page keys the table on it).
            Value("name")
                .BindTo(x => x.Name)
                .WithAttributeType(new AttributeType(AttributeStorageType.Text, AttributeDataType.Id))
                .WithLabelConstant("LANG_NAME");
        }
    }

    public class OccurrenceOwnerPropertyMapper : ItemPropertyMapper<OccurrenceOwner>
    {
        public OccurrenceOwnerPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            // Adds the properties defined by the database mapper, passing the translated owner
            // label.
            AddAllPropertiesFromDbMapper(Language.Get("LANG_OWNER"));
        }
    }
}
