/*
 * Search attribute builder for systems that adds nothing of its own; all behaviour comes from
 * SearchAttributeBuilderBase and the mapper factory passed to it.
 */
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;
using Infrastructure.ORM.Read;

namespace Domain.Services.Systems
{
    public class SystemSearchAttributeBuilder : SearchAttributeBuilderBase<System>
    {
        public SystemSearchAttributeBuilder(IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(itemPropertyMapperFactory)
        {
        }
    }
}
