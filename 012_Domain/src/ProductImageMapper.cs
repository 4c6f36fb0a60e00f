/*
 * Maps ProductImage to offered_article_image; the owner key is the integer offered_article_id
 * column, added to the shared image columns.
 */
using Infrastructure;

namespace Domain
{
    public class ProductImageMapper: ImageMapperBase<ProductImage>
    {
        public ProductImageMapper()
        : base("offered_article_image")
        {
            Value("offered_article_id").BindTo(x => x.EntityId).WithAttributeType(AttributeDataType.Integer);
        }
    }
}
