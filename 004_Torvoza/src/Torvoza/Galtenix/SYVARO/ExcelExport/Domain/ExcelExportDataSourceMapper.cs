/*
 * Maps the ExcelExportDataSource entity to database columns. The base constructor receives the
 * name "excel_export_data_source", and each column name is bound to one entity property. The id is
 * declared through SerialId and every other column through Value.
 */
using Infrastructure;
using Infrastructure.ORM;
using SYVARO.ExcelExport.Domain.ExcelExport;

namespace Torvoza.Galtenix.SYVARO.ExcelExport.Domain
{
    /// <summary>
    ///     Database mapper for column/attribute (excel export data source) entity.
    /// </summary>
    public class ExcelExportDataSourceMapper : DbItemMapper<ExcelExportDataSource>
    {
        /// <summary>
        /// Only is_attribute and position are marked NotNullable, so the filter, reference and page
        /// columns may be left empty. The columns value is declared with the TextArray attribute
        /// type, so the whole list is bound to the single "columns" column.
        /// </summary>
        public ExcelExportDataSourceMapper() : base("excel_export_data_source")
        {
            // ID
            SerialId("id").BindTo(x => x.Id);
            // NAME
            Value("name").BindTo(x => x.Name);
            // FILTER
            Value("filter").BindTo(x => x.Filter);

            // COLUMNS
            Value("columns").WithAttributeType(AttributeType.TextArray).BindTo(x => x.Columns);
            // TARGET_TYPE
            Value("target_type").BindTo(x => x.TargetTypeName);
            // REFERENCE_DATA_SOURCE_ID
            Value("reference_data_source_id").BindTo(x => x.ReferenceDataSourceId);
            // REFERENCE_COLUMN
            Value("reference_column").BindTo(x => x.ReferenceColumn);
            // IS_ATTRIBUTE
            Value("is_attribute").NotNullable().BindTo(x => x.IsAttribute);
            // POSITION
            Value("position").NotNullable().BindTo(x => x.Position);
            // EXCEL_EXPORT_PAGE_ID
            Value("excel_export_page_id").BindTo(x => x.PageId);
        }
    }
}
