/*
 * Builds file-service preferences from a project, passing its current user twice and its
 * application data; the parameterless overload uses the global current project, the other takes
 * the project explicitly.
 */
using Frontend.Infrastructure.FileServices;

namespace Torvoza.Galtenix.Classes
{
    public static class FileServicePreferencesFactory
    {
        public static IFileServicePreferences Create()
        {
            return new Frontend.Infrastructure.FileServices.FileServicePreferences(ProjectBase.CurrentInstance, ProjectBase.CurrentInstance.CurrentUser, ProjectBase.CurrentInstance.CurrentUser, ProjectBase.CurrentInstance.AppData);
        }

        public static IFileServicePreferences Create(ProjectBase project)
        {
            return new Frontend.Infrastructure.FileServices.FileServicePreferences(project, project.CurrentUser, project.CurrentUser, project.AppData);
        }
    }

}
