/*
 * Passes the room tables to FileMapMapperBuilder, with room_id as the entity key that sorts first.
 */
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain
{
    public class RoomFileMapMapperBuilder : FileMapMapperBuilder<RoomFileMap> 
    {
        public RoomFileMapMapperBuilder(IDbItemMapper<RoomFileMap> mapper, ISqlExecuter executer)
            : base(mapper, executer, "room_file_relations", "room_file", "room_file_classification_map", "room_file_map", "room_id")
        {
        }
    }
}
