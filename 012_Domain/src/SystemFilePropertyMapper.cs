/*
 * Relies entirely on FilePropertyMapper; the constructor only forwards the mapper factory.
 */
using Infrastructure.ORM.Property.Mapper;

namespace Domain
{
    public class SystemFilePropertyMapper : FilePropertyMapper<SystemFile>
    {
        public SystemFilePropertyMapper(IItemPropertyMapperFactory mapperFactory)
            : base(mapperFactory)
        {
        }
    }
}
