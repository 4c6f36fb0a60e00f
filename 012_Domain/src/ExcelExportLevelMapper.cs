/*
 * Maps excel_export_level rows onto ExcelExportLevel. Id, Name, ParentId and Description are
 * therefore members inherited from ReportLevelBase, since the class declares none of its own.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
    public class ExcelExportLevelMapper : DbItemMapper<ExcelExportLevel>
    {
        public ExcelExportLevelMapper() : 
        base("excel_export_level")
        {
            this.SerialId("id")
                .BindTo(excelExport => excelExport.Id);
            // Name, parent and description carry label constants, but the id does not.
            this.Value("name")
                .BindTo(x => x.Name)
				.WithLabelConstant("LANG_NAME");
            this.Value("parent")
                .BindTo(x => x.ParentId)
				.WithLabelConstant("LANG_PARENT");
            this.Value("description")
                .BindTo(x => x.Description)
				.WithLabelConstant("LANG_DESCRIPTION");
        }
    }
}
