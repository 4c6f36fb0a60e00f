/*
 * Maps rows of responsibility_file_relations onto ResponsibilityFileMap. It declares the
 * responsibility, file and classification keys as integers and links each key to its entity, on
 * top of the path columns from FileMapMapper.
 */
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class ResponsibilityFileMapMapper : FileMapMapper<ResponsibilityFileMap>
    {
        public ResponsibilityFileMapMapper() : base("responsibility_file_relations")
        {
            this.Value("responsibility").WithAttributeType(AttributeDataType.Integer);
            this.Value("fileid").WithAttributeType(AttributeDataType.Integer);
            this.Value("classification_id").WithAttributeType(AttributeDataType.Integer);

            // Unlike the file and classification links, this link sets its foreign key to the
            // Reference storage type.
            this.BelongsTo<Responsibility>("responsibility").BindTo(x => x.Responsibility)
                .ForeignKeyType(AttributeStorageType.Reference);
            this.BelongsTo<ResponsibilityFile>("fileid").BindTo(x => x.File);
            this.BelongsTo<FileClassification>("classification_id").BindTo(x => x.Classification);
        }
    }
}
