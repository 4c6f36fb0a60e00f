/*
 * Chooses the image service for a type. Either the entity type or its image type maps to the same
 * service, and each call builds a new instance from the given builder factory. The generic
 * overload just forwards the type. A type matching none of the branches causes an
 * ArgumentException.
 */
using System;
namespace Domain.Services.Images
{
    using Infrastructure.ORM;
    using Infrastructure.TypeDiscovery;

    public class ImageServiceResolver : IImageServiceResolver
    {
        /// <summary>
        /// A shared instance. The resolver keeps no state of its own, so every call is independent.
        /// </summary>
        public static ImageServiceResolver Instance { get; } = new ImageServiceResolver();

        public IImageService GetServiceFor<TEntityType>(IDbItemBuilderFactory dbItemMapperBuilderFactory)
            where TEntityType : DbParametricItem
        {
            return GetServiceFor(typeof(TEntityType), dbItemMapperBuilderFactory);
        }

        public IImageService GetServiceFor(Type dbParametricItem, IDbItemBuilderFactory dbItemMapperBuilderFactory)
        {
            if (dbParametricItem == typeof(Article) ||
                dbParametricItem == typeof(ArticleImage))
            {
                return new ArticleImageService(dbItemMapperBuilderFactory);
            }
            else if (dbParametricItem == typeof(Occurrence) ||
                dbParametricItem == typeof(OccurrenceImage))
            {
                return new OccurrenceImageService(dbItemMapperBuilderFactory);
            }
            else if (dbParametricItem == typeof(Product) ||
                dbParametricItem == typeof(ProductImage))
            {
                return new ProductImageService(dbItemMapperBuilderFactory);
            }
            else if (dbParametricItem == typeof(Room) ||
                dbParametricItem == typeof(RoomImage))
            {
                return new RoomImageService(dbItemMapperBuilderFactory);
            }
            else if (dbParametricItem == typeof(RoomTemplate) ||
                dbParametricItem == typeof(RoomTemplateImage))
            {
                return new RoomTemplateImageService(dbItemMapperBuilderFactory);
            }
            else if (dbParametricItem == typeof(RoomLevel) ||
                dbParametricItem == typeof(RoomLevelImage))
            {
                return new RoomLevelImageService(dbItemMapperBuilderFactory);
            }
            else if (dbParametricItem == typeof(IProject) ||
                dbParametricItem.HasInterface(typeof(IProject)) ||
                dbParametricItem == typeof(ProjectEntity) ||
                dbParametricItem == typeof(ProjectImage))
            {
                return new ProjectImageService(dbItemMapperBuilderFactory);
            }

            // Reached for any unmapped type, including types that implement ISupportImage but have
            // no branch above.
            throw new ArgumentException($"The type {dbParametricItem} does not implement the {nameof(ISupportImage)} interface");
        }
    }
}
