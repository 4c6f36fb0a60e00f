/*
 * Passes the occurrence tables to FileMapMapperBuilder, with occurrence_id as the entity key that
 * the subquery selects and that sorts first. The alias matches OccurrenceFileMapMapper's relation
 * name.
 */
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain
{
    public class OccurrenceFileMapMapperBuilder : FileMapMapperBuilder<OccurrenceFileMap>
    {
        public OccurrenceFileMapMapperBuilder(IDbItemMapper<OccurrenceFileMap> mapper, ISqlExecuter executer)
            :base(mapper, executer,"occurrence_file_relations", "occurrence_file", "occurrence_file_classification_map",
                "occurrence_file_map", "occurrence_id")
        {
        }
    }
}
