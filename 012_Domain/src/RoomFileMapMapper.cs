/*
 * Maps rows of room_file_relations onto RoomFileMap. It declares the room, file and classification
 * keys as integers and links each key to its entity, on top of the path columns from
 * FileMapMapper.
 */
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class RoomFileMapMapper : FileMapMapper<RoomFileMap>
    {
        public RoomFileMapMapper() : base("room_file_relations")
        {
            this.Value("room_id").WithAttributeType(AttributeDataType.Integer);
            this.Value("fileid").WithAttributeType(AttributeDataType.Integer);
            this.Value("classification_id").WithAttributeType(AttributeDataType.Integer);

            this.BelongsTo<Room>("room_id").BindTo(x => x.Room);
            this.BelongsTo<RoomFile>("fileid").BindTo(x => x.File);
            this.BelongsTo<FileClassification>("classification_id").BindTo(x => x.Classification);
        }
    }
}
