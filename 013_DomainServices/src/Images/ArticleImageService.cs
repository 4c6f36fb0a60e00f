/*
 * Article image service that reuses the generic image base class and adds only the lookup of an
 * article's Id.
 */
using Infrastructure.ORM;

namespace Domain.Services.Images
{
    public class ArticleImageService : ImageServiceBase<ArticleImage, Article>
    {
        internal ArticleImageService( IDbItemBuilderFactory itemMapperBuilderFactory)
            : base(itemMapperBuilderFactory)
        {
        }

        public override object GetEntityId(ISupportImage entity)
        {
            // Any entity that is not an Article makes this cast throw InvalidCastException.
            return ((Article) entity).Id;
        }
    }
}
