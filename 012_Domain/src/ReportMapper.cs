/*
 * Maps Report to "report" column by column and binds each column to a property, mostly with a
 * language label constant. report_id is the serial id.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
    public class ReportMapper : DbItemMapper<Report>
    {
        public ReportMapper()
            : base("report")
        {
            SerialId("report_id").BindTo(x => x.Id);
            // name and shared are the only columns declared not nullable, so built_in may be left
            // null in the mapping.
            Value("name").BindTo(x => x.Name).WithLabelConstant("LANG_NAME").NotNullable();
            Value("description").BindTo(x => x.Description).WithLabelConstant("LANG_DESCRIPTION");
            Value("module").BindTo(x => x.Module).WithLabelConstant("LANG_MODULE");
            Value("flag_no").BindTo(x => x.FlagNumber).WithLabelConstant("LANG_FLAG_NO");
            Value("parent").BindTo(x => x.ParentId).WithLabelConstant("LANG_PARENT");
            Value("xsl_path").BindTo(x => x.XslPath).WithLabelConstant("LANG_XSL_PATH");
            Value("static_choices").BindTo(x => x.StaticChoices).WithLabelConstant("LANG_STATIC_CHOICES");
            Value("created_at").BindTo(x => x.CreatedAt).WithLabelConstant("LANG_CREATED");
            Value("created_by").BindTo(x => x.CreatedBy).WithLabelConstant("LANG_CREATED_BY");
            Value("built_in").BindTo(x => x.BuiltIn).WithLabelConstant("LANG_BUILT_IN");
            Value("shared").BindTo(x => x.Shared).WithLabelConstant("LANG_SHARED").NotNullable();
            // The two template file name columns have no label constant, unlike every other value
            // column in this mapper.
            Value("xsl_template_filename").BindTo(x => x.XslTemplateFileName);
            Value("design_template_filename").BindTo(x => x.DesignTemplateFileName);
        }
    }
}
