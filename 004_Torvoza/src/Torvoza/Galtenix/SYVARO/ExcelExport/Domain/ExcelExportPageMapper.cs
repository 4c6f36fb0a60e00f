/*
 * Maps ExcelExportPage objects to the "excel_export_page" table, with "id" as the serial key and
 * each remaining column bound to its matching property.
 */
using DbItemMapper = Infrastructure.ORM.DbItemMapper<SYVARO.ExcelExport.Domain.ExcelExport.ExcelExportPage>;
using ExcelExportPage = SYVARO.ExcelExport.Domain.ExcelExport.ExcelExportPage;

namespace Torvoza.Galtenix.SYVARO.ExcelExport.Domain
{
    public class ExcelExportPageMapper : DbItemMapper
    {
        public ExcelExportPageMapper() : base("excel_export_page")
        {
            SerialId("id").BindTo(x => x.Id);

            Value("excel_export_id").BindTo(x => x.ExcelExportId);
            // Sheet name, starting row and starting column are declared NotNullable;
            // excel_export_id and position are not.
            Value("sheet_name").BindTo(x => x.SheetName).NotNullable();
            Value("starting_row").BindTo(x => x.StartingRow).NotNullable();
            Value("starting_column").BindTo(x => x.StartingColumn).NotNullable();
            Value("position").BindTo(x => x.Position);
        }
    }
}
