/*
 * Maps ProjectImage to function_program_project_image. Unlike the other image mappers, its owner
 * key project_no is a string, so EntityId holds a string here; the flag, group and element numbers
 * map to their own columns.
 */
using Infrastructure;

namespace Domain
{

    public class ProjectImageMapper : ImageMapperBase<ProjectImage>
    {
        public ProjectImageMapper()
        : base("function_program_project_image")
        {
            Value("project_no").BindTo(x => x.EntityId).WithAttributeType(AttributeDataType.String);
            Value("flag_no").BindTo(x => x.FlagNumber);
            Value("group_no").BindTo(x => x.GroupNumber);
            Value("group_element_no").BindTo(x => x.GroupElementNumber);
        }
    }
}
