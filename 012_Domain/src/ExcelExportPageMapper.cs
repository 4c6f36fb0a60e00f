/*
 * Maps excel_export_page rows onto ExcelExportPage. The sheet name and starting row and column are
 * declared non-nullable, while the export key and position are not.
 */
using Infrastructure.ORM;

namespace Domain
{
    using static DbItemBuilder;
    public class ExcelExportPageMapper : DbItemMapper<ExcelExportPage>
    {
        public ExcelExportPageMapper() : base("excel_export_page")
        {
            this.SerialId("id")
                .BindTo(x => x.Id);

            // The export key is a plain value rather than BelongsTo, so this mapper does not bind
            // the Export property.
            this.Value("excel_export_id")
                .BindTo(x => x.ExcelExportId);
            
            this.Value("sheet_name")
                .BindTo(x => x.SheetName)
                .NotNullable();
           
            this.Value("starting_row")
                .BindTo(x => x.StartingRow)
                .NotNullable();
            
            this.Value("starting_column")
                .BindTo(x => x.StartingColumn)
                .NotNullable();

            this.Value("position")
                .BindTo(x => x.Position);
        }
    }
}
