/*
 * Maps ExcelExportDataSource to the excel_export_data_source table column by column, with id as a
 * serial key.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class ExcelExportDataSourceMapper : DbItemMapper<ExcelExportDataSource>
    {
        public ExcelExportDataSourceMapper() : base("excel_export_data_source")
        {
            SerialId("id")
                .BindTo(x => x.Id);
            Value("name")
                .BindTo(x => x.Name)
                .NotNullable();
            Value("filter")
                .BindTo(x => x.Filter);
            // Columns is stored as an array attribute of strings rather than a single value.
            Value("columns")
                .BindTo(x => x.Columns)
                .WithAttributeType(Infrastructure.AttributeStorageType.Array, Infrastructure.AttributeDataType.STRING);
            // Binds through the TargetTypeName setter, so values loaded from this column pass
            // through TargetTypeConverter.
            Value("target_type")
                .BindTo(x => x.TargetTypeName)
                .NotNullable();
            Value("reference_data_source_id")
                .BindTo(x => x.ReferenceDataSourceId);
            Value("reference_column")
                .BindTo(x => x.ReferenceColumn);
            Value("is_attribute")
                .BindTo(x => x.IsAttribute)
                .NotNullable();
            Value("position")
                .BindTo(x => x.Position)
                .NotNullable();
            // Only the page id is mapped; Page, ExportId and IsEditable have no column in this
            // mapper.
            Value("excel_export_page_id")
                .BindTo(x => x.PageId);
        }
    }
}
