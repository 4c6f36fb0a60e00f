/*
 * Applies the shared file property list to product files, adding no properties of its own.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Domain
{
    public class ProductFilePropertyMapper : FilePropertyMapper<ProductFile>
    {
        public ProductFilePropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
        }
    }
}
