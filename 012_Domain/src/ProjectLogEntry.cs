/*
 * Maps rows of log_project_view to project log entries, reading project_id both as the raw text id
 * and as the linked project. It shows the project's properties beside the common log properties.
 * No source column is added for this log.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Language = Languages.Language;

namespace Domain
{
    public class ProjectLogEntry : LogEntryBase
    {
        public ProjectEntity ProjectEntity { get; internal set; }
        public string ProjectId { get; set; }
    }

    public class ProjectLogEntryMapper : LogEntryBaseMapper<ProjectLogEntry>
    {
        public ProjectLogEntryMapper() : base("log_project_view")
        {
            // The project id is text here, while the other entry kinds use numeric ids.
            Value("project_id")
                .BindTo(x => x.ProjectId)
                .WithLabelConstant("LANG_ID")
                .AsReadOnly();

            BelongsTo<ProjectEntity>("project_id")
                .BindTo(x => x.ProjectEntity)
                .AsReadOnly();
        }
    }

    public class ProjectLogEntryPropertyMapper : LogEntryBasePropertyMapper<ProjectLogEntry>
    {
        public ProjectLogEntryPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            this.AddRelatedMapper(x => x.ProjectEntity, Language.Get("LANG_PROJECT"));
        }
    }
}
