/*
 * Builds a server-wide project key as "DatabaseName/Id".
 */
namespace Domain
{
    public static class ProjectExtensions
    {
        public static string ServerProjectId(this IProject project)
        {
            return project.DatabaseName + "/" + project.Id;
        }
    }
}
