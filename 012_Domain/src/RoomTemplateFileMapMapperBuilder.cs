/*
 * Passes the standard_room tables to FileMapMapperBuilder, with room_id as the entity key that
 * sorts first. The alias matches RoomTemplateFileMapMapper.
 */
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain
{
    public class RoomTemplateFileMapMapperBuilder : FileMapMapperBuilder<RoomTemplateFileMap>
    {
        public RoomTemplateFileMapMapperBuilder(IDbItemMapper<RoomTemplateFileMap> mapper, ISqlExecuter executer)
            :base(mapper, executer, "standard_room_file_relations", "standard_room_file", "standard_room_file_classification_map", "standard_room_file_map", "room_id")
        {
        }
    }
}
