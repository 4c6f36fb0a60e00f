/*
 * Project image service whose GetEntityId accepts two kinds of input. An object whose exact type
 * is ProjectImage yields its EntityId, and any IProject yields its Id. Anything else throws
 * ArgumentException.
 */
using System;
namespace Domain.Services.Images
{
    using Infrastructure.ORM;

    public class ProjectImageService : ImageServiceBase<ProjectImage, ProjectEntity>
    {
        internal ProjectImageService(IDbItemBuilderFactory itemMapperBuilderFactory)
        : base(itemMapperBuilderFactory)
        {
        }

        public override object GetEntityId(ISupportImage entity)
        {
            if (entity.GetType() == typeof(ProjectImage))
            {
                return ((ProjectImage)entity).EntityId;
            }

            if (entity is IProject project)
            {
                return project.Id;
            }

            throw new ArgumentException("Unsupported ISupportEntiy implementation", nameof(entity));
        }
    }
}
