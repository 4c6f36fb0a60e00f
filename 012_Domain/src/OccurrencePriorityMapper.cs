/*
 * Maps priorities from article_room_priority, with the priority text as a required id and the
 * description as a second column. A companion property mapper exposes them under the translated
 * priority label, the same way the owner mappers do.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public class OccurrencePriorityMapper : DbItemMapper<OccurrencePriority>
    {
        public OccurrencePriorityMapper() : base("article_room_priority")
        {
            // The priority is required; it is the key (a short text, as the settings page keys it).
            Value("priority")
                .BindTo(x => x.Priority)
                .WithAttributeType(new AttributeType(AttributeStorageType.Text, AttributeDataType.Id))
                .NotNullable()
                .WithLabelConstant("LANG_PRIORITY");

            // The description has no NotNullable call, unlike the priority key.
            Value("description")
                .BindTo(x => x.Description)
                .WithLabelConstant("LANG_DESCRIPTION");
        }
    }

    public class OccurrencePriorityPropertyMapper : ItemPropertyMapper<OccurrencePriority>
    {
        public OccurrencePriorityPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            // Adds the properties defined by the priority database mapper, passing the translated
            // priority label.
            AddAllPropertiesFromDbMapper(Language.Get("LANG_PRIORITY"));
        }
    }
}
