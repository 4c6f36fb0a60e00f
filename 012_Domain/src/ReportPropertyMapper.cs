/*
 * Property mapper for Report that registers every property from its DB mapper under the translated
 * LANG_REPORT label and passes an empty string array as the second argument.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public class ReportPropertyMapper : ItemPropertyMapper<Report>
    {
        public ReportPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            AddAllPropertiesFromDbMapper(Language.Get("LANG_REPORT"), new string[0]);
        }
    }
}
