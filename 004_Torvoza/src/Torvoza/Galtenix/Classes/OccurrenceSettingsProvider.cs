/*
 * Resolves a project's default occurrence priority and owner once and hands them out afterwards.
 * Create reads the two id strings from the project and loads each matching item through its mapper
 * and the given SQL executer. It then passes the results, with the project id, to the private
 * constructor. Later changes to the project's defaults are therefore not seen by an existing
 * instance.
 */
namespace Torvoza.Galtenix.Classes
{
    using Domain;
    using Domain.Services;
    using Infrastructure.Data;
    using Infrastructure.ORM;

    public class OccurrenceSettingsProvider : IOccurrenceSettingsProvider
    {
        private readonly string projectId;

        private readonly OccurrencePriority defaultPriority;

        private readonly OccurrenceOwner defaultOwner;


        private OccurrenceSettingsProvider(string projectId, OccurrencePriority defaultPriority, OccurrenceOwner defaultOwner)
        {
            this.defaultPriority = defaultPriority;
            this.defaultOwner = defaultOwner;
            this.projectId = projectId;
        }

        public static OccurrenceSettingsProvider Create(ProjectBase project, ISqlExecuter sqlExecuter)
        {
            var priorityMapper = new OccurrencePriorityMapper();
            var priorityIdString = project.GetDefaultPriority();

            OccurrencePriority priority = null;
            // A null, empty or whitespace id leaves the priority null, so GetPriority then returns
            // null; the owner below follows the same rule.
            if (!string.IsNullOrWhiteSpace(priorityIdString))
            {
                priority = new DbItemMapperBuilderBase<OccurrencePriority>(priorityMapper, sqlExecuter).GetItem(priorityIdString);
            }

            var ownerMapper = new OccurrenceOwnerMapper();
            var ownerIdString = project.GetDefaultOwner();

            OccurrenceOwner owner = null;
            if (!string.IsNullOrWhiteSpace(ownerIdString))
            {
                owner = new DbItemMapperBuilderBase<OccurrenceOwner>(ownerMapper, sqlExecuter).GetItem(ownerIdString);
            }

            return new OccurrenceSettingsProvider(project.Id, priority, owner);
        }

        public string GetProjectId() { return projectId; }

        public OccurrencePriority GetPriority() { return defaultPriority; }

        public OccurrenceOwner GetOwner() { return defaultOwner; }

    }
}
