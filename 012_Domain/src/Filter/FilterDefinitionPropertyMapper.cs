/*
 * Maps FilterDefinition properties by adding every property of its database mapper under one
 * label, LANG_GENERAL_MARKS.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;


namespace Domain.Filter
{
    public class FilterDefinitionPropertyMapper : ItemPropertyMapper<FilterDefinition>
    {
        public FilterDefinitionPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            AddAllPropertiesFromDbMapper(Languages.Language.Get("LANG_GENERAL_MARKS"));
        }
    }
}
