/*
 * Search attribute builder for GaltenixUser that adds nothing of its own; all its behaviour comes
 * from SearchAttributeBuilderBase.
 */
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;

namespace Domain.Services
{
    public class UserSearchAttributeBuilder : SearchAttributeBuilderBase<GaltenixUser>
    {
        public UserSearchAttributeBuilder(IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(itemPropertyMapperFactory)
        {
        }
    }
}
