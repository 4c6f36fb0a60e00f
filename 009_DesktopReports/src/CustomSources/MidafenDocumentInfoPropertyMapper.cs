using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;


namespace Desktop.Reports.CustomSources
{
  namespace Midafen
    {
    internal class MidafenDocumentInfoPropertyMapper : ItemPropertyMapper<MidafenDocumentInfo>
        {
        public MidafenDocumentInfoPropertyMapper(IItemPropertyMapperFactory mapperFactory)
        : base(mapperFactory)
        {
        // Every column mapped above is grouped under the short Midafen label; UpdatedBy is added
        // separately so the user's columns form their own group.
        this.AddAllPropertiesFromDbMapper(Language.Get("LANG_MIDAFEN_SHORT"));
        this.AddRelatedMapper(x => x.UpdatedBy, Language.Get("LANG_UPDATED_BY"));
        }
        }
    }
}
