/*
 * Exposes a membership row's properties by delegating to the related System and Occurrence
 * mappers, grouped under the translated system and occurrence labels.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public class SystemOccurrenceMapPropertyMapper : ItemPropertyMapper<SystemOccurrenceMap>
    {
        public SystemOccurrenceMapPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            AddRelatedMapper(x => x.System, Language.Get("LANG_SYSTEM"));
            AddRelatedMapper(x => x.Occurrence, Language.Get("LANG_OCCURRENCE"));
        }
    }
}
