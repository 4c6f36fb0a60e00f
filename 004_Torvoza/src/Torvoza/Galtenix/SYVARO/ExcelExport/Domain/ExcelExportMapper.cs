/*
 * Maps the ExcelExport entity to the columns behind the name "excel_export". This includes a
 * read-only link to the GaltenixUser who created it and a computed template flag.
 */
using Domain;
using Infrastructure;
using Infrastructure.ORM;

namespace Torvoza.Galtenix.SYVARO.ExcelExport.Domain
{
    /// <summary>
    ///     Database mapper for excel_export entity.
    /// </summary>
    public class ExcelExportMapper : DbItemMapper<global::SYVARO.ExcelExport.Domain.ExcelExport.ExcelExport>
    {
        /// <summary>
        /// CreatedBy is bound through BelongsTo with an id foreign key and marked AsReadOnly. The
        /// shared column must not be null.
        /// </summary>
        public ExcelExportMapper() : base("excel_export")
        {
            // ID
            SerialId("id").BindTo(x => x.Id);
            // NAME
            Value("name").BindTo(x => x.Name);
            // DESCRIPTION
            Value("description").BindTo(x => x.Description);

            // SHARED
            Value("shared").NotNullable().BindTo(x => x.Shared);
            // CREATED_BY
            BelongsTo<GaltenixUser>("created_by").ForeignKeyType(AttributeStorageType.Id).BindTo(x => x.CreatedBy).AsReadOnly();

            // HasTemplate comes from an SQL expression rather than a stored column. The delegate's
            // argument is placed before ".template_file", which yields FALSE when that column is
            // NULL and TRUE otherwise.
            SelectAttribute("has_template",
                    a => string.Format("CASE WHEN {0}.template_file IS NULL THEN FALSE ELSE TRUE END", a))
                .BindTo(o => o.HasTemplate);
        }
    }
}
