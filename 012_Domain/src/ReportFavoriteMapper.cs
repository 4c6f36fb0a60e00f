/*
 * Maps ReportFavorite to "report_favorite" with a serial id, a report_id declared not nullable and
 * an optional username, and gives each column a language label constant.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
    public class ReportFavoriteMapper : DbItemMapper<ReportFavorite>
    {
        public ReportFavoriteMapper()
            : base("report_favorite")
        {
            SerialId("id")
                .BindTo(x => x.Id)
                .WithLabelConstant("LANG_ID");

            Value("report_id")
                .BindTo(x => x.ReportId)
                .WithLabelConstant("LANG_REPORT_ID")
                .NotNullable();

            // The username column is given a static ANSI string attribute type explicitly.
            Value("username")
                .BindTo(x => x.UserName)
                .WithAttributeType(new AttributeType(AttributeStorageType.Static, AttributeDataType.AnsiString))
                .WithLabelConstant("LANG_USERNAME");
        }
    }
}
