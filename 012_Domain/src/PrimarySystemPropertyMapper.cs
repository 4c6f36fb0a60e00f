/*
 * Exposes every database-mapped property of PrimarySystem under the group "System" and adds the
 * system component's properties under a localized label.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public class PrimarySystemPropertyMapper : ItemPropertyMapper<PrimarySystem>
    {
        public PrimarySystemPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            AddAllPropertiesFromDbMapper($"System");
            AddRelatedMapper(x => x.SystemComponent,Language.Get("LANG_SYSTEM_COMPONENT"));
        }
    }
}
