/*
 * Maps rows of occurrence_file_relations onto OccurrenceFileMap. It declares the occurrence, file
 * and classification keys as integers and links each key to its entity, on top of the path columns
 * from FileMapMapper.
 */
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class OccurrenceFileMapMapper : FileMapMapper<OccurrenceFileMap>
    {
        public OccurrenceFileMapMapper() : base("occurrence_file_relations")
        {
            this.Value("occurrence_id").WithAttributeType(AttributeDataType.Integer);
            this.Value("fileid").WithAttributeType(AttributeDataType.Integer);
            this.Value("classification_id").WithAttributeType(AttributeDataType.Integer);

            this.BelongsTo<Occurrence>("occurrence_id").BindTo(x => x.Occurrence);
            this.BelongsTo<OccurrenceFile>("fileid").BindTo(x => x.File);
            this.BelongsTo<FileClassification>("classification_id").BindTo(x => x.Classification);
        }
    }
}
