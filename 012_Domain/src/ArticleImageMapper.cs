/*
 * Maps ArticleImage to the article_image relation, adding the integer article_id owner column to
 * the shared image columns.
 */
using Infrastructure;

namespace Domain
{
    public class ArticleImageMapper: ImageMapperBase<ArticleImage>
    {
        public ArticleImageMapper()
        : base("article_image")
        {
            Value("article_id").BindTo(x => x.EntityId).WithAttributeType(AttributeDataType.Integer);
        }
    }
}
