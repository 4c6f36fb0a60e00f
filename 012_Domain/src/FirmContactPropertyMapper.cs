/*
 * Exposes all mapped contact columns under the LANG_CONTACT label and adds the owning firm's
 * properties, through its related mapper, under LANG_COMPANY.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public class FirmContactPropertyMapper: ItemPropertyMapper<FirmContact>
    {
        public FirmContactPropertyMapper(IItemPropertyMapperFactory mapperFactory)
            :base(mapperFactory)
        {
            AddAllPropertiesFromDbMapper(Language.Get("LANG_CONTACT"));
            AddRelatedMapper(x => x.Firm, Language.Get("LANG_COMPANY"));
        }
    }
}
