/*
 * Builds DbFilter instances that keep only file rows listed for one project in project_file_map.
 * The project id is passed as the bound parameter :id rather than written into the SQL text, and
 * the extension overload takes it from IProject.Id.
 */
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain
{
    public static class ProjectFilters
    {
        public static DbFilter FilesFilter(string projectId)
        {
            const string FILTER = @"fileid IN (SELECT fileid from project_file_map WHERE project_id = :id)";
            var parameters = new ParamDictionary {{"id", projectId}};
            return new DbFilter(FILTER, parameters);
        }

        public static DbFilter FilesFilter(this IProject project)
        {
            return FilesFilter(project.Id);
        }
    }
}
