/*
 * Builds the property mapping for ExcelExport by taking every property from its database mapper.
 * It then adds the properties of the related creating user.
 */
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

using static Torvoza.Galtenix.Language.Language;

namespace Torvoza.Galtenix.SYVARO.ExcelExport.Domain
{
    public class ExcelExportPropertyMapper : ItemPropertyMapper<global::SYVARO.ExcelExport.Domain.ExcelExport.ExcelExport>
    {
        /// <summary>
        /// Both groups get localized labels from GetLang keys. The user's properties are reached
        /// through CreatedBy.
        /// </summary>
        public ExcelExportPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            // add all properties from db mapper:
            AddAllPropertiesFromDbMapper(GetLang("LANG_EXCEL_EXPORT"));
            // add related GaltenixUser properties
            AddRelatedMapper<GaltenixUser>(o => o.CreatedBy, GetLang("LANG_CREATED_BY"));
        }
    }
}
