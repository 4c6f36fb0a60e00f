/*
 * Resolves the current project, and resolves project entities from a project object or from a
 * project id string.
 */
namespace Domain.Services
{
    public interface IProjectService
    {
        IProject GetCurrentProject();
        ProjectEntity GetCurrentProjectEntity();
        ProjectEntity GetProjectEntity(IProject project);
        ProjectEntity GetProjectEntityById(string projectId);
    }
}
