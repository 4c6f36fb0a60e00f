/*
 * Log entry for a project; its entity is settable only inside this assembly.
 */
namespace Domain.Logs
{
    public class ProjectLogEntry : LogEntryBase
    {
        public ProjectEntity ProjectEntity { get; internal set; }
        public string ProjectId { get; set; }
    }
}
