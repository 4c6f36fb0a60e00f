/*
 * Exposes every attribute of the FilterDefinition database mapping as properties, grouped under
 * the label that Language.Get returns for LANG_GENERAL_MARKS.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public class FilterDefinitionPropertyMapper: ItemPropertyMapper<FilterDefinition>
    {
        public FilterDefinitionPropertyMapper(IItemPropertyMapperFactory mapperFactory)
            :base(mapperFactory)
        {
            AddAllPropertiesFromDbMapper(Language.Get("LANG_GENERAL_MARKS"));
        }
    }
}
