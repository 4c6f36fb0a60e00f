/*
 * Maps rows of room_function_structure_file_relations onto RoomLevelFileMap. It declares level_id,
 * fileid and classification_id as integers, and level_id links to RoomLevel.
 */
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class RoomLevelFileMapMapper : FileMapMapper<RoomLevelFileMap>
    {
        public RoomLevelFileMapMapper() : base("room_function_structure_file_relations")
        {
            this.Value("level_id").WithAttributeType(AttributeDataType.Integer);
            this.Value("fileid").WithAttributeType(AttributeDataType.Integer);
            this.Value("classification_id").WithAttributeType(AttributeDataType.Integer);

            this.BelongsTo<RoomLevel>("level_id").BindTo(x => x.RoomLevel);
            this.BelongsTo<RoomLevelFile>("fileid").BindTo(x => x.File);
            this.BelongsTo<FileClassification>("classification_id").BindTo(x => x.Classification);
        }
    }
}
