/*
 * Gives access to the project in use and maps IProject values to ProjectEntity records held in the
 * item cache.
 */
using System.Linq;

namespace Domain.Services
{
    internal sealed class ProjectService : IProjectService
    {
        private readonly IProject currentProject;
        private readonly IItemCache cache;

        public ProjectService(IProject currentProject, IItemCache cache)
        {
            this.currentProject = currentProject;
            this.cache = cache;
        }

        public IProject GetCurrentProject()
        {
            return currentProject;
        }

        /// <summary>
        /// Scans the cached entities for an exact Id match and returns null when none matches.
        /// </summary>
        public ProjectEntity GetProjectEntityById(string projectId)
        {
            return cache.Items<ProjectEntity>().FirstOrDefault(p => p.Id == projectId);
        }

        public ProjectEntity GetCurrentProjectEntity()
        {
            return GetProjectEntityById(currentProject.Id);
        }

        /// <summary>
        /// A project that already is a ProjectEntity is returned as is, with no cache lookup; a
        /// null project throws at project.Id.
        /// </summary>
        public ProjectEntity GetProjectEntity(IProject project)
        {
            return (project as ProjectEntity) ?? GetProjectEntityById(project.Id);
        }
    }
}
