/*
 * Applies the shared file property list to responsibility files without registering any additional
 * properties of its own.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Domain
{
    public class ResponsibilityFilePropertyMapper : FilePropertyMapper<ResponsibilityFile>
    {
        public ResponsibilityFilePropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
        }
    }
}
