/*
 * Applies the shared file property list to room template files, adding no properties of its own.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Domain
{
    public class RoomTemplateFilePropertyMapper : FilePropertyMapper<RoomTemplateFile>
    {
        public RoomTemplateFilePropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
        }
    }
}
