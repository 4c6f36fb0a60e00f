/*
 * Product image service that takes the id by casting to Product. Its internal constructor keeps
 * creation within this assembly, such as the resolver.
 */
namespace Domain.Services.Images
{
    using Infrastructure.ORM;

    public class ProductImageService : ImageServiceBase<ProductImage, Product>
    {
        internal ProductImageService(IDbItemBuilderFactory itemMapperBuilderFactory)
            : base(itemMapperBuilderFactory)
        {
        }

        public override object GetEntityId(ISupportImage entity)
        {
            return ((Product)entity).Id;
        }
    }
}
