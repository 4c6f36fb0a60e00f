/*
 * Maps FilterDefinition to the filter_definition relation: a serial id, non-nullable name, entity
 * type name, definition and shared flag, plus the owning user.
 */
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class FilterDefinitionMapper: DbItemMapper<FilterDefinition>
    {
        public FilterDefinitionMapper()
            :base("filter_definition")
        {
            SerialId("id").BindTo(x => x.Id);
            Value("name").BindTo(x => x.Name).NotNullable();
            Value("entity_type").BindTo(x => x.EntityTypeName).NotNullable();
            Value("definition").BindTo(x => x.Definition).NotNullable();
            Value("shared").BindTo(x => x.Shared).NotNullable();
            // The user link uses a string-typed foreign key, unlike the integer-stored user key in
            // ImageMapperBase.
            BelongsTo<GaltenixUser>("created_by").ForeignKeyType(new AttributeType(AttributeDataType.String)).BindTo(x => x.User);
        }
    }
}
