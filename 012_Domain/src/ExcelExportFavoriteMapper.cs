/*
 * Maps excel_export_favorite rows, each tying an export id to a user name, onto
 * ExcelExportFavorite, with a serial id as key.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
    public class ExcelExportFavoriteMapper : DbItemMapper<ExcelExportFavorite>
    {
        public ExcelExportFavoriteMapper()
            : base("excel_export_favorite")
        {
            this.SerialId("id")
                .BindTo(x => x.Id)
                .WithLabelConstant("LANG_ID");
            // Declared non-nullable, so a favorite cannot be stored without an export id.
            this.Value("export_id")
                .BindTo(x => x.ExportId)
                .WithLabelConstant("LANG_EXPORT_ID")
                .NotNullable();
            // Unlike the other columns, username uses the Reference storage type with text data.
            // It is not marked non-nullable.
            this.Value("username")
                .BindTo(x => x.UserName)
                .WithAttributeType(new AttributeType(AttributeStorageType.Reference, AttributeDataType.Text))
                .WithLabelConstant("LANG_USERNAME");
        }
    }
}
