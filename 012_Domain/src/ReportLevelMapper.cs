/*
 * Maps ReportLevel to "report_level", with level_id as the serial id and the "parent" column
 * holding ParentId.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
    public class ReportLevelMapper : DbItemMapper<ReportLevel>
    {
        public ReportLevelMapper()
            : base("report_level")
        {
            SerialId("level_id").BindTo(reportLevel => reportLevel.Id);
            Value("name").BindTo(x => x.Name).WithLabelConstant("LANG_NAME");
            Value("parent").BindTo(x => x.ParentId).WithLabelConstant("LANG_PARENT");
            Value("description").BindTo(x => x.Description).WithLabelConstant("LANG_DESCRIPTION");
            // built_in is the only column here declared not nullable.
            Value("built_in").BindTo(x => x.BuiltIn).WithLabelConstant("LANG_BUILT_IN").NotNullable();
        }
    }
}
