/*
 * Exposes every mapped firm column under LANG_COMPANY and adds the parent firm's properties,
 * through the related Firm mapper, under LANG_PARENT_COMPANY.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public class FirmPropertyMapper: ItemPropertyMapper<Firm>
    {
        public FirmPropertyMapper(IItemPropertyMapperFactory mapperFactory)
            :base(mapperFactory)
        {
            AddAllPropertiesFromDbMapper(Language.Get("LANG_COMPANY"));
            AddRelatedMapper(x => x.ParentFirm, Language.Get("LANG_PARENT_COMPANY"));
        }
    }
}
