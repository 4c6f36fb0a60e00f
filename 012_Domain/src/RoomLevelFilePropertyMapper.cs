/*
 * Applies the shared file property list to room level files unchanged.
 */
using Infrastructure.ORM.Property.Mapper;

namespace Domain
{
    public class RoomLevelFilePropertyMapper : FilePropertyMapper<RoomLevelFile>
    {
        public RoomLevelFilePropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
        }
    }
}
