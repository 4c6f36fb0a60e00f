/*
 * Exposes every database-mapped property of RDSDataWithContext as an item property, under the
 * localized LANG_RFP text.
 */
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public class RDSDataWithContextPropertyMapper : Infrastructure.ORM.ItemPropertyMapper<RDSDataWithContext>
    {
        public RDSDataWithContextPropertyMapper(IItemPropertyMapperFactory mapperFactory)
            : base(mapperFactory)
        {
            AddAllPropertiesFromDbMapper(Language.Get("LANG_RFP"));
        }
    }
}
