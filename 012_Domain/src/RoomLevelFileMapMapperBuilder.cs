/*
 * Passes the room_function_structure tables to FileMapMapperBuilder, with level_id as the entity
 * key that sorts first. The alias matches RoomLevelFileMapMapper's relation name.
 */
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain
{
    public class RoomLevelFileMapMapperBuilder : FileMapMapperBuilder<RoomLevelFileMap>
    {
        public RoomLevelFileMapMapperBuilder(IDbItemMapper<RoomLevelFileMap> mapper, ISqlExecuter executer)
            :base(mapper,executer,"room_function_structure_file_relations", "room_function_structure_file"
                    ,"room_function_structure_file_classification_map", "room_function_structure_file_map", "level_id")
        {
        }
    }
}
