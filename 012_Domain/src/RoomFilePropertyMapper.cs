/*
 * Applies the shared file property list to room files, adding no properties of its own.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Domain
{
    public class RoomFilePropertyMapper : FilePropertyMapper<RoomFile>
    {
        public RoomFilePropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
        }
    }
}
