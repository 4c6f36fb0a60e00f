/*
 * Maps excel_export rows onto ExcelExport. It covers plain columns for name, description, format,
 * sharing and two level keys, a read-only link to the creating user, and a has_template flag
 * computed in SQL for each query alias.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
    using static Infrastructure.ORM.DbItemBuilder;
    public class ExcelExportMapper : DbItemMapper<ExcelExport>
    {
        public ExcelExportMapper() : base("excel_export")
        {
            this.SerialId("id")
                .BindTo(x => x.Id);

            this.Value("name")
                .BindTo(x => x.Name);

            this.Value("description")
                .BindTo(x => x.Description);
            
            this.Value("format")
                .BindTo(x => x.Format);

            // shared is the only column in this mapper declared non-nullable.
            this.Value("shared")
                .BindTo(x => x.Shared)
                .NotNullable();

            // Two level columns are mapped separately: level to LevelId, and excel_export_level to
            // ExcelExportLevelId. Only the second one has a label constant.
            this.Value("level")
                .BindTo(x => x.LevelId);

            this.Value("excel_export_level")
                .BindTo(x => x.ExcelExportLevelId)
                .WithLabelConstant("LANG_LEVEL_ID");
            
            // The creator link is marked read-only, and its key uses Reference storage.
            this.BelongsTo<GaltenixUser>("created_by")
                .BindTo(x => x.CreatedBy)
                .ForeignKeyType(Infrastructure.AttributeStorageType.Reference)
                .AsReadOnly();

            // Given the alias the query uses, for example e, this returns CASE WHEN
            // e.template_file IS NULL THEN FALSE ELSE TRUE END. HasTemplate is therefore true
            // exactly when template_file is not NULL.
            string CreateSelectAttribute(string alias)
            {
                return $"CASE WHEN {alias}.template_file IS NULL THEN FALSE ELSE TRUE END";
            }

            this.SelectAttribute("has_template", CreateSelectAttribute).BindTo(o => o.HasTemplate);
        }
    }
}
