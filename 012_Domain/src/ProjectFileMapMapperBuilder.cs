/*
 * Passes the project tables to FileMapMapperBuilder, with project_id as the entity key that sorts
 * first. The alias matches ProjectFileMapMapper's relation name.
 */
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain
{
    public class ProjectFileMapMapperBuilder : FileMapMapperBuilder<ProjectFileMap>
    {
        public ProjectFileMapMapperBuilder(IDbItemMapper<ProjectFileMap> mapper, ISqlExecuter executer)
            :base(mapper, executer, "project_file_relations", "project_file", "project_file_classification_map", 
                 "project_file_map", "project_id")
        {
        }
    }
}
