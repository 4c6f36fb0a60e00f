/*
 * Maps rows of system_file_relations onto SystemFileMap. It declares the system, file and
 * classification keys as integers and links each key to its entity, on top of the path columns
 * from FileMapMapper.
 */
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class SystemFileMapMapper : FileMapMapper<SystemFileMap>
    {
        public SystemFileMapMapper() : base("system_file_relations")
        {
            this.Value("system_id").WithAttributeType(AttributeDataType.Integer);
            this.Value("fileid").WithAttributeType(AttributeDataType.Integer);
            this.Value("classification_id").WithAttributeType(AttributeDataType.Integer);

            this.BelongsTo<System>("system_id").BindTo(x => x.System);
            this.BelongsTo<SystemFile>("fileid").BindTo(x => x.File);
            this.BelongsTo<FileClassification>("classification_id").BindTo(x => x.Classification);
        }
    }
}
