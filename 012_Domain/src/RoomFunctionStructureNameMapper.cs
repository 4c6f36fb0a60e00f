/*
 * Maps room_function_structure_name rows. Column no becomes Position and, like project_id, may not
 * be null, so every row needs both; name may be null.
 */
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class RoomFunctionStructureNameMapper : DbItemMapper<RoomFunctionStructureName>
    {
        public RoomFunctionStructureNameMapper()
            : base("room_function_structure_name")
        {
            Value("no")
                .BindTo<int>(x => x.Position)
                .WithAttributeType(AttributeStorageType.Integer)
                .NotNullable();

            Value("project_id")
                .BindTo<string>(x => x.ProjectId)
                .WithAttributeType(AttributeStorageType.Text)
                .NotNullable();

            Value("name")
                .BindTo<string>(x => x.Name);
        }
    }
}
