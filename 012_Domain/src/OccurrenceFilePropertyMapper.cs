/*
 * Applies the shared file property list to occurrence files without adding any properties of its
 * own.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Domain
{
    public class OccurrenceFilePropertyMapper : FilePropertyMapper<OccurrenceFile>
    {
        public OccurrenceFilePropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
        }
    }
}
