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
            // Labelled with the name text but typed as a database-stored integer.
            Value("name")
                .BindTo(x => x.Name)
                .WithAttributeType(new AttributeType(AttributeStorageType.Database, AttributeDataType.Integer))
                .WithLabelConstant("LANG_NAME");
        }
    }

    public class OccurrenceOwnerPropertyMapper : ItemPropertyMapper<OccurrenceOwner>
    {
        public OccurrenceOwnerPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            // Exposes all owner database properties grouped under the owner label.
            AddAllPropertiesFromDbMapper(Language.Get("LANG_OWNER"));
        }
    }
}
