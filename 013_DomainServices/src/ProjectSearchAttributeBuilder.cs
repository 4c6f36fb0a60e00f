/*
 * Search attribute builder for ProjectEntity that adds nothing of its own; all its behaviour comes
 * from SearchAttributeBuilderBase.
 */
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;

namespace Domain.Services
{
    public class ProjectSearchAttributeBuilder : SearchAttributeBuilderBase<ProjectEntity>
    {
        public ProjectSearchAttributeBuilder(IItemPropertyMapperFactory itemPropertyMapperFactory) : base(itemPropertyMapperFactory)
        {
        }
    }
}
