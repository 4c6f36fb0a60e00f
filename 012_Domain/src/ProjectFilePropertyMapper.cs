/*
 * Applies the shared file property list to project files, adding no properties of its own.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Domain
{
    public class ProjectFilePropertyMapper : FilePropertyMapper<ProjectFile>
    {
        public ProjectFilePropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
        }
    }
}
