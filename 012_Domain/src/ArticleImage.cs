/*
 * Image subtype with no members of its own, stored in article_image by ArticleImageMapper.
 */
namespace Domain
{
    public class ArticleImage : Image
    {
    }
}
