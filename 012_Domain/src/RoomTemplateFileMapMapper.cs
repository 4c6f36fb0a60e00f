/*
 * Maps rows of standard_room_file_relations onto RoomTemplateFileMap. It declares room_id, fileid
 * and classification_id as integers, and room_id links to RoomTemplate rather than Room.
 */
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class RoomTemplateFileMapMapper : FileMapMapper<RoomTemplateFileMap>
    {
        public RoomTemplateFileMapMapper() : base("standard_room_file_relations")
        {
            this.Value("room_id").WithAttributeType(AttributeDataType.Integer);
            this.Value("fileid").WithAttributeType(AttributeDataType.Integer);
            this.Value("classification_id").WithAttributeType(AttributeDataType.Integer);

            this.BelongsTo<RoomTemplate>("room_id").BindTo(x => x.RoomTemplate);
            this.BelongsTo<RoomTemplateFile>("fileid").BindTo(x => x.File);
            this.BelongsTo<FileClassification>("classification_id").BindTo(x => x.Classification);
        }
    }
}
