/*
 * Exposes the ExcelExport columns under the export label, with the creating user's properties
 * nested under the created-by label.
 */
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public class ExcelExportPropertyMapper : ItemPropertyMapper<ExcelExport>
    {
        public ExcelExportPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            this.AddAllPropertiesFromDbMapper(Language.Get("LANG_EXCEL_EXPORT"));
            
            this.AddRelatedMapper(x => x.CreatedBy, Language.Get("LANG_CREATED_BY"));
        }
    }
}
