/*
 * Maps RoomLevelImage to function_program_function_structure_image with an integer level_id owner
 * key. Its flag, group and group element columns match those of ProjectImageMapper, whose owner
 * key is a string instead.
 */
using Infrastructure;

namespace Domain
{

    public class RoomLevelImageMapper : ImageMapperBase<RoomLevelImage>
    {
        public RoomLevelImageMapper()
        : base("function_program_function_structure_image")
        {
            Value("level_id").BindTo(x => x.EntityId).WithAttributeType(AttributeDataType.Integer);
            Value("flag_no").BindTo(x => x.FlagNumber);
            Value("group_no").BindTo(x => x.GroupNumber);
            Value("group_element_no").BindTo(x => x.GroupElementNumber);
        }
    }
}
