/*
 * Image subtype with no extra fields, stored in offered_article_image by ProductImageMapper.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class ProductImage : Image
    {
    }
}
