/*
 * Maps rows of project_file_relations onto ProjectFileMap. It declares the project, file and
 * classification keys as integers and links each key to its entity, on top of the path columns
 * from FileMapMapper.
 */
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class ProjectFileMapMapper : FileMapMapper<ProjectFileMap>
    {
        public ProjectFileMapMapper() : base("project_file_relations")
        {
            this.Value("project_id").WithAttributeType(AttributeDataType.Integer);
            this.Value("fileid").WithAttributeType(AttributeDataType.Integer);
            this.Value("classification_id").WithAttributeType(AttributeDataType.Integer);

            this.BelongsTo<ProjectEntity>("project_id").BindTo(x => x.Project);
            this.BelongsTo<ProjectFile>("fileid").BindTo(x => x.File);
            this.BelongsTo<FileClassification>("classification_id").BindTo(x => x.Classification);
        }
    }
}
